// Stands in for the Google Play Games plugin's sign-in: activating it does nothing here, and
// Social's own stand-in answers the sign-in.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate()
        {
        }
    }
}
