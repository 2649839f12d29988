/*
 * Result of RandomOne; both fields start as string.Empty rather than null.
 */
namespace Garvibex
{
	public class DialogValue
	{
		public string Dialog = string.Empty;
		public string Sound = string.Empty;
	}
}
