// Stand-in for Stan's Assets' SA.Common.Models.Error (third-party plug-in).

namespace SA.Common.Models
{
    /// <summary>
    /// A native error: its code and description.
    /// </summary>
    public class Error
    {
        private readonly int _code;
        private readonly string _message;

        public Error(int code, string message)
        {
            _code = code;
            _message = message;
        }

        public int Code
        {
            get { return _code; }
        }

        public string Message
        {
            get { return _message; }
        }
    }
}
