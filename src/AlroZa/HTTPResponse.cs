/*
 * Holds one download's status code, error text and raw body, and turns the body into UTF-8 text or
 * writes it to a file.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace AlroZa {
		public class HTTPResponse {
				private int    statusCode;
				private byte[] responseBytes;
				private string error;

				public HTTPResponse() { }

				public HTTPResponse(byte[] content) {
						responseBytes = content;
				}

				/// <summary>
				/// Returns null when no body was given, as with the parameterless constructor.
				/// </summary>
				public string GetResponseText() {
						if (responseBytes == null) {
								return null;
						}
						return Encoding.UTF8.GetString(responseBytes);
				}

				public byte[] GetResponseBytes() {
						return responseBytes;
				}

				/// <summary>
				/// Writes the body into StreamingAssets under the data path and replaces any file
				/// of that name; nothing is written when there is no body.
				/// </summary>
				public void SaveResponseToFile(string fileName) {
						if (responseBytes == null) {
								return;
						}
						using var fs        = new FileStream(Path.Combine(Application.dataPath + "/StreamingAssets", fileName), FileMode.Create);
						using var binWriter = new BinaryWriter(fs);
						binWriter.Write(responseBytes);
						binWriter.Flush();
						binWriter.Close();
						fs.Close();
				}

				public int StatusCode {
						get { return statusCode; }
						set { statusCode = value; }
				}

				public string Error {
						get { return error; }
						set { error = value; }
				}
		}
}
