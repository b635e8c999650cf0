/*
 * Plain service result that carries only a success flag and an error message.
 */
namespace ObvaTor.Core.Services {
    public class BasicServiceMethodResult : IServiceMethodResult {
        public bool Success {
            get;
            set;
        }

        public string ErrorMessage {
            get;
            set;
        }
    }
}
