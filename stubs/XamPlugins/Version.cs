// Stand-in for Xam.Plugin.Version (not served here): the installed app's version, which is the
// version of the app's assembly (the class of Application.Current), as "major.minor.build".
namespace Version.Plugin
{
    public static class CrossVersion
    {
        static readonly VersionImplementation current = new VersionImplementation();

        public static VersionImplementation Current => current;
    }

    public sealed class VersionImplementation
    {
        internal VersionImplementation() { }

        public string Version
        {
            get
            {
                var app = global::Xamarin.Forms.Application.Current;
                var assembly = app != null ? app.GetType().Assembly : global::System.Reflection.Assembly.GetEntryAssembly();
                return assembly.GetName().Version.ToString(3);
            }
        }
    }
}
