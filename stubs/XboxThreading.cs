// Stand-in for Thread.SetProcessorAffinity of the Xbox 360's .NET Compact Framework, which pins a thread to
// one of the console's hardware threads; desktop .NET has no such call, so the stand-in does nothing.
using System.Threading;

namespace Avatar_Rumble_2
{
    public static class XboxThreading
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
