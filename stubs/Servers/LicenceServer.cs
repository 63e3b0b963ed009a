// Stands in for the licence server (serial validation, registration and the customer check).
// It always refuses and never issues a userid.
using System.Text;

namespace Servers {
	public class LicenceServer : IServer {
		public byte[] Handle(Request request) {
			switch ((request.Path ?? "").ToLowerInvariant()) {
				case "/register/validateserial.ashx":
				case "/register/register.ashx":
					return Encoding.UTF8.GetBytes("0");	// 0: incorrect serial
				case "/checkcustomerok.asp":
					return Encoding.UTF8.GetBytes("99");	// 99: not a customer
			}
			return Encoding.UTF8.GetBytes("not found");
		}
	}
}
