/*
 * Sends one HTTP request and hands the status and body, or the error, to the callback as an
 * HTTPResponse. Start blocks until the answer comes, so callers run it on their own thread; the
 * callback runs on that thread.
 */
using System;
using System.Net.Http;

namespace AlroZa {
		public class HTTPRequest {
				private string                 url;
				private string                 method;
				private int                    timeout;
				private Action<HTTPResponse>   callback;
				private byte[]                 postBytes;

				/// <summary>
				/// timeout is in milliseconds.
				/// </summary>
				public HTTPRequest(string url, string method, int timeout, Action<HTTPResponse> callback) {
						this.url      = url;
						this.method   = method;
						this.timeout  = timeout;
						this.callback = callback;
				}

				public void SetPostBytes(byte[] bytes) {
						postBytes = bytes;
				}

				public void Start() {
						HTTPResponse response;
						try {
								using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(timeout) })
								using (var request = new HttpRequestMessage(new HttpMethod(method), url)) {
										if (postBytes != null) {
												request.Content = new ByteArrayContent(postBytes);
										}
										using (var result = client.Send(request)) {
												response = new HTTPResponse(result.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
												response.StatusCode = (int) result.StatusCode;
										}
								}
						} catch (Exception e) {
								response = new HTTPResponse();
								response.Error = e.Message;
						}
						if (callback != null) {
								callback(response);
						}
				}
		}
}
