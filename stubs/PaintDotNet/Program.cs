// Stand-in for Paint.NET, the host program this machine lacks: an empty program whose file version is 4.216.0.0.
namespace PaintDotNet
{
	internal static class Program
	{
		private static void Main()
		{
		}
	}
}
