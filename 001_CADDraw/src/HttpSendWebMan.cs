/*
 * Wraps an HttpHelper bound to one endpoint URL: constructing an instance logs in at once, and
 * later calls send requests whose headers carry the shared token, name and device code. The
 * constructor builds the URL, then Init sends a login request and stores the response Message in
 * the static Token. AddHeader attaches Token, Name and MCode before each call. AutoHandle sends a
 * raw body with a handle header. GetList, Update, AddData and DeleteData serialize an object to
 * JSON and differ only in the fixed header they add.
 */
using System;
using System.Windows.Forms;
using StringTable = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4;
using System.Web;
namespace CADDraw
{
    public class HttpSendWebMan
    {
        protected const string ApiUrl = @"http://api.cad-service.example/V1/";
        /// <summary>
        /// Static, so one token is shared by every instance in the process and is overwritten each
        /// time any instance is constructed.
        /// </summary>
        public static string Token = string.Empty;
        /// <summary>
        /// Name and MCode are static and are read by the login request inside the constructor, so
        /// set them before creating an instance.
        /// </summary>
        public static string Name = string.Empty;
        //设备号
        public static string MCode = string.Empty;
        //定义发送接口方法
        protected HttpHelper http;
        /// <summary>
        /// Virtual so a subclass can change which headers each request carries; a null helper is
        /// ignored and no headers are added.
        /// </summary>
        public virtual void AddHeader(HttpHelper http)
        {
            if (http == null)
            {
                return;
            }
            http.AddHeaders(StringTable.ibnnlmtQUS(1704), Token);
            http.AddHeaders(StringTable.ibnnlmtQUS(1718), Name);
            http.AddHeaders(StringTable.ibnnlmtQUS(1730), MCode);
        }

        /// <summary>
        /// The base prefix and Url are joined by plain concatenation with no separator inserted, so
        /// a base without a trailing slash runs straight into Url.
        /// </summary>
        public HttpSendWebMan(string Url)
        {
            //URL拼接
            http = new HttpHelper(StringTable.ibnnlmtQUS(1744) + Url);
            // Construction performs a network call, and any exception from it propagates out of
            // the constructor.
            Init();
        }
        /// <summary>
        /// Same as the other constructor, but the caller supplies the base address instead of the
        /// built-in prefix.
        /// </summary>
        public HttpSendWebMan(string ApiUrl1, string Url)
        {
            //URL拼接
            http = new HttpHelper(ApiUrl1 + Url);
            Init();
        }
        private void Init()
        {
            //登录前需设置Header值
            http.AddHeaders(StringTable.ibnnlmtQUS(1796), "");
            // Only Name and MCode are known at this point; the token header goes out empty because
            // no token exists before login.
            http.AddHeaders(StringTable.ibnnlmtQUS(1810), Name);
            http.AddHeaders(StringTable.ibnnlmtQUS(1822), MCode);
            // Init has no try/catch, so a failed request or an unparsable response fails
            // construction, and Token keeps its previous value.
            http.AddHeaders(StringTable.ibnnlmtQUS(1836), StringTable.ibnnlmtQUS(1852));
            //登录获取返回Token值
            Token = ResponseEntity.ToModel(http.GetResult("")).Message;
        }
        //访问API
        private void GetApi()
        {
            string s = "";
            try
            {
                s = s + StringTable.ibnnlmtQUS(1870);


                http.AddHeaders(StringTable.ibnnlmtQUS(1890), "");
                s = s + StringTable.ibnnlmtQUS(1904) + Name + StringTable.ibnnlmtQUS(1922);
                http.AddHeaders(StringTable.ibnnlmtQUS(1928), Name);
                s = s + StringTable.ibnnlmtQUS(1940) + MCode + StringTable.ibnnlmtQUS(1960);
                http.AddHeaders(StringTable.ibnnlmtQUS(1966), MCode);
                s = s + StringTable.ibnnlmtQUS(1980);
                http.AddHeaders(StringTable.ibnnlmtQUS(2004), StringTable.ibnnlmtQUS(2020));
                string x = http.GetResult("");
                s = s + StringTable.ibnnlmtQUS(2038) + x + StringTable.ibnnlmtQUS(2056);

                Token = ResponseEntity.ToModel(x).Message;
            }
            catch (Exception)
            {
            }
            MessageBox.Show(s);
        }
        /// <summary>
        /// 常规handle,不检查Token
        /// </summary>
        /// <param name="Handle"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public ResponseEntity AutoHandle(string Handle, string Data = "")
        {
            // All calls on one instance reuse the HttpHelper created in the constructor, and the
            // current static Token is attached on every call.
            AddHeader(http);
            http.AddHeaders(StringTable.ibnnlmtQUS(2062), Handle);
            // Data is sent as given, without serialization, and defaults to an empty body.
            return ResponseEntity.ToModel(http.GetResult(Data));
        }
        /// <summary>
        /// 常规获取列表数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data">传内容，将会变成post json格式 传js对象</param>
        /// <returns></returns>
        public ResponseEntity GetList<T>(T data)
        {
            AddHeader(http);
            http.AddHeaders(StringTable.ibnnlmtQUS(2078), StringTable.ibnnlmtQUS(2094));
            // The object becomes a JSON string through JavaScriptSerializer, and that string is
            // the request body.
            string x = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(data);
            // The raw response text is turned into a ResponseEntity, and the caller reads the
            // result from it.
            return ResponseEntity.ToModel(http.GetResult(x));
        }
        /// <summary>
        /// 常规 更新
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public ResponseEntity Update<T>(T data)
        {
            AddHeader(http);
            // This header is the only thing that tells the server this request is an update rather
            // than a list, add or delete.
            http.AddHeaders(StringTable.ibnnlmtQUS(2112), StringTable.ibnnlmtQUS(2128));
            string x = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(data);
            return ResponseEntity.ToModel(http.GetResult(x));
        }
        /// <summary>
        /// 常规 添加
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public ResponseEntity AddData<T>(T data)
        {
            AddHeader(http);
            // The header marks the request as an add; the body is built exactly as in GetList.
            http.AddHeaders(StringTable.ibnnlmtQUS(2144), StringTable.ibnnlmtQUS(2160));
            string x = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(data);
            return ResponseEntity.ToModel(http.GetResult(x));
        }
        /// <summary>
        /// 常规删除
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public ResponseEntity DeleteData<T>(T data)
        {
            AddHeader(http);
            // The header marks the request as a delete; the body is built exactly as in GetList.
            http.AddHeaders(StringTable.ibnnlmtQUS(2178), StringTable.ibnnlmtQUS(2194));
            string x = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(data);
            return ResponseEntity.ToModel(http.GetResult(x));
        }


    }
}
