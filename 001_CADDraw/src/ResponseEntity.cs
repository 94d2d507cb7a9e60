using System;
using System.Web.Script.Serialization;

namespace CADDraw
{
    public class ResponseEntity
    {
        public const int NullCode = 101;    //返回数据为空
        public const int SucessCode = 200;  //正确
        public const int ErrorCode = 300;   //错误

        /// <summary>
        /// Shared by every instance and by the static ToModel, so settings made on it apply to all
        /// callers.
        /// </summary>
        static private JavaScriptSerializer js = new JavaScriptSerializer();   //创建JSON操作对象


        /// <summary>
        /// 成功失败的标志
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 失败时的原因
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 成功失败时的附加条件
        /// </summary>
        public int Tag { get; set; }

        /// <summary>
        /// JSON数据内容
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// 备用项
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 初始化该实体
        /// </summary>
        public ResponseEntity()
        {
            // 500 is not SucessCode, so IsError is true until Set_200 runs.
            this.Code = 500;        //默认值
            this.Message = "未知错误";
            this.Data = "";         //默认没有返回任何值
            this.Number = "";       //默认没有返回任何值

            // Runs on each construction but changes the shared serializer, which also lifts the
            // length limit for ToModel.
            js.MaxJsonLength = Int32.MaxValue;      //设置最大返回长度
        }

        /// <summary>
        /// 设置为请求成功
        /// </summary>
        public void Set_200()
        {
            this.Code = SucessCode;
            this.Message = "请求成功";
        }

        /// <summary>
        /// 判断是否为错误
        /// </summary>
        /// <returns>TRUE，存在错误，FALSE无错误</returns>
        public bool IsError()
        {
            // Any code other than 200, including NullCode, counts as an error.
            return (!(this.Code == SucessCode));
        }

        /// <summary>
        /// 序列化JSON转换为实体
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static ResponseEntity ToModel(string Data)
        {
            // Null or empty input returns null instead of throwing.
            if (string.IsNullOrEmpty(Data))
            {
                return null;
            }

            return js.Deserialize<ResponseEntity>(Data);
        }

        /// <summary>
        /// 将Data转为实体
        /// </summary>
        /// <typeparam name="T">实体名称</typeparam>
        /// <returns>返回强制转换后的数据类型,如果为空返回类型的默认值</returns>
        public T ToModel<T>()
        {
            // Code 100 returns default(T) even when Data is filled.
            if (string.IsNullOrEmpty(this.Data) || this.Code == 100)
            {
                return default(T);
            }

            return js.Deserialize<T>(Data);
        }

        /// <summary>
        /// 序列化为Json字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return js.Serialize(this);
        }

    }
}
