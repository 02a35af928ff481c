using System;

// In the namespace EvvaZo, above EvvaZo.Services and EvvaZo.ViewModels, so that it comes before
// Xamarin.Forms.Menu there.
namespace EvvaZo
{
    public class Menu
    {
        public string Nome { get; set; }
        public Action Action { get; set; }
    }
}
