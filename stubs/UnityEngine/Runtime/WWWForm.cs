// Stand-in for UnityEngine.WWWForm (Unity engine): fields encoded as application/x-www-form-urlencoded.
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly StringBuilder _body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (_body.Length > 0)
            {
                _body.Append('&');
            }
            _body.Append(HttpUtility.UrlEncode(fieldName, Encoding.UTF8)).Append('=').Append(HttpUtility.UrlEncode(value ?? "", Encoding.UTF8));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(_body.ToString()); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
