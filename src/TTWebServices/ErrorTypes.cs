/*
 * Error type names exchanged with the web service. WebService treats only SUCCESS as success and
 * uses SYSTEM for the failures it detects on the client side.
 */
namespace TTWebServices
{
	public class ErrorTypes
	{

        public static readonly string SUCCESS = "SUCCESS";
        public static readonly string AUTHENTICATION = "AUTHENTICATION";
        public static readonly string AUTHORIZATION = "AUTHORIZATION";
        public static readonly string INVALID_ACTION = "INVALID_ACTION";
        public static readonly string INVALID_REQUEST = "INVALID_REQUEST";
        public static readonly string SYSTEM = "SYSTEM";
	}
}
