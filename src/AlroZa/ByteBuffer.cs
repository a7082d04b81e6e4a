/*
 * A fixed-size byte buffer with one read/write position; numbers are written big-endian.
 */
namespace AlroZa {
		public class ByteBuffer {
				private byte[] buffer;
				private int    position;

				public ByteBuffer(int capacity) {
						buffer = new byte[capacity];
				}

				public void PutShort(short value) {
						buffer[position++] = (byte) (value >> 8);
						buffer[position++] = (byte) value;
				}

				public void Put(byte[] bytes) {
						System.Array.Copy(bytes, 0, buffer, position, bytes.Length);
						position += bytes.Length;
				}

				public void SetPosition(int position) {
						this.position = position;
				}

				/// <summary>
				/// Fills dst from the current position.
				/// </summary>
				public void Get(byte[] dst) {
						System.Array.Copy(buffer, position, dst, 0, dst.Length);
						position += dst.Length;
				}
		}
}
