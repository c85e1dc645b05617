// Stand-in for Xamarin.Essentials' TextToSpeech: prints what would be spoken.
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static partial class TextToSpeech
    {
        public static Task SpeakAsync(string text, CancellationToken cancelToken = default)
        {
            if (cancelToken.IsCancellationRequested)
                return Task.FromCanceled(cancelToken);
            StandIn.Phone.Current?.Log("[speak] " + text);
            // Completes at once; Xamarin.Essentials completes after speech ends.
            return Task.CompletedTask;
        }
    }
}
