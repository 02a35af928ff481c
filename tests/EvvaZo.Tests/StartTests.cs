using System.Linq;
using EvvaZo.ViewModels;
using EvvaZo.Views;
using Xamarin.Forms;
using Xunit;

namespace EvvaZo.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheStartShowsLoginPageWithItsViewModel()
        {
            using (var phone = new Phone())
            {
                Assert.IsType<LoginPageViewModel>(phone.On<LoginPage>().BindingContext);
            }
        }
    }
}
