namespace CADDraw
{
    public class UserEntity
    {
        public UserEntity()
        {
            // A new user holds -1 until a UID is assigned.
            this.UID = -1;
        }

        /// <summary>
        /// 用户ID，数据库主键
        /// </summary>
        public int UID { get; set; }

        /// <summary>
        /// 用户账户，登录时的账户
        /// </summary>
        public string UName { get; set; }

        /// <summary>
        /// 用户密码
        /// </summary>
        public string UPWD { get; set; }

        /// <summary>
        /// 创建时间，为字符串格式
        /// </summary>
        public string UAddTime { get; set; }

        /// <summary>
        /// 权限，当前权限账户
        /// </summary>
        public string UPower { get; set; }


        /// <summary>
        /// 输出为JSON数据
        /// </summary>
        /// <returns>返回JSON字符串</returns>
        public string SToString()
        {
            // A fresh serializer keeps the default length limit; the output includes UPWD.
            System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();

            return js.Serialize(this);
        }

        /// <summary>
        /// 转换为字符串显示
        /// </summary>
        /// <returns>返回用户名</returns>
        public override string ToString()
        {
            // Null when UName was never set.
            return this.UName;
        }
    }
}
