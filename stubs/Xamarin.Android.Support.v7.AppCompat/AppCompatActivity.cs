// Stand-in for the Android support library's AppCompat: its activity base class.
namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
