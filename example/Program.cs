// Does the part of the phone's platform project: starts the platform (here its headless
// stand-in), hands in the folder for the database, and creates the app.
using System;
using System.IO;
using EvvaZo.Interfaces;
using Prism;
using Prism.Ioc;
using Xamarin.Forms.Platform.Headless;

namespace EvvaZo.Example
{
    public class FolderPath : IFolderPath
    {
        public FolderPath(string folder) => PersonalFolder = folder;

        public string PersonalFolder { get; }
    }

    public class PlatformInitializer : IPlatformInitializer
    {
        private readonly string _folder;

        public PlatformInitializer(string folder) => _folder = folder;

        public void RegisterTypes(IContainerRegistry containerRegistry) =>
            containerRegistry.RegisterInstance<IFolderPath>(new FolderPath(_folder));
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var folder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".evvazo");
            Directory.CreateDirectory(folder);
            Forms.Init();
            var app = new App(new PlatformInitializer(folder));
            Forms.LoadApplication(app);
            Console.WriteLine($"{app.MainPage.GetType().Name}: {app.MainPage.Title}");
        }
    }
}
