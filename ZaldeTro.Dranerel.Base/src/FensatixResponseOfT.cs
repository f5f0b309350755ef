namespace ZaldeTro.Dranerel.Base
{
    public class FensatixResponse<T>
    {
        /// <summary>
        /// The shared defaults are the non-generic FensatixResponse, so they carry no Data and expose
        /// Status and Response, not IsSuccessful and Message.
        /// </summary>
        static readonly FensatixResponse succeeded;
        static readonly FensatixResponse failed;

        /// <summary>
        /// This can serve as the default response for most of the purposes
        /// </summary>
        public static FensatixResponse Succeeded => succeeded;

        /// <summary>
        /// This can server as the default false response for most of the purposes
        /// </summary>
        public static FensatixResponse Failed => failed;

        public bool IsSuccessful { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }

        static FensatixResponse()
        {
            succeeded = new FensatixResponse(true, "Success");
            failed = new FensatixResponse(false, "Failed");
        }

        public FensatixResponse()
        {
        }

        public FensatixResponse(bool isSuccessful, string message)
        {
            IsSuccessful = isSuccessful;
            Message = message;
        }

        /// <summary>
        /// A new instance with nothing set prints "False: ".
        /// </summary>
        public override string ToString() => ($"{IsSuccessful}: {Message}");
    }
}
