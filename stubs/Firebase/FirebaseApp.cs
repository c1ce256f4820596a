// Stand-in for Xamarin.Firebase.Common: FirebaseApp.InitializeApp keeps the context, plain.
using Android.Content;

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        FirebaseApp(Context context)
        {
            ApplicationContext = context;
        }

        public static FirebaseApp Instance { get; private set; }

        public Context ApplicationContext { get; }

        public static FirebaseApp InitializeApp(Context context) => Instance ?? (Instance = new FirebaseApp(context));
    }
}
