// Stand-in for Stan's Assets' SA.Common.Models.Result (third-party plug-in).

namespace SA.Common.Models
{
    /// <summary>
    /// The outcome of a native call: it succeeded unless it holds an error.
    /// </summary>
    public class Result
    {
        private Error _error;

        public Result()
        {
        }

        public Result(Error error)
        {
            _error = error;
        }

        public Error Error
        {
            get { return _error; }
        }

        public bool IsSucceeded
        {
            get { return _error == null; }
        }
    }
}
