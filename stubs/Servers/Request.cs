// Stands in for an HTTP request and a web server: the engine stand-in's WWW hands its request
// in-process to the stand-in server registered for the URL's host and takes the body it answers.
using System.Collections.Generic;

namespace Servers {
	public class Request {
		public string Method;		// "GET" or "POST"
		public string Host, Path, Query;	// Query without '?', raw (URL-escaped)
		public Dictionary<string,string> Fields = new();	// WWWForm text fields (already unescaped)
		public Dictionary<string,(byte[] Data, string FileName, string MimeType)> Files = new();	// WWWForm binary fields
	}

	public interface IServer { byte[] Handle(Request request); }
}
