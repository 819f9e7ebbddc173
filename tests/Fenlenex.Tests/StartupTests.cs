/*
 * Covers launching: registration on the first launch, keeping the client and its points across a
 * restart, the forced-update dialog, and retrying a first launch that failed offline. Restart
 * keeps the same server, so state set during the first run is what the later run must show.
 */
using System.Linq;
using Xunit;

namespace Fenlenex.Tests
{
    public class StartupTests
    {
        [Fact]
        public void FirstLaunchRegistersAndShowsThePartnersCards()
        {
            using var app = AppOnDevice.FirstLaunch();
            app.WaitFor("Welcome cappuccino");
            var client = Assert.Single(app.Server.Clients);
            Assert.False(string.IsNullOrEmpty(client.Id));
        }

        [Fact]
        public void ALaterLaunchKeepsTheClientAndItsPoints()
        {
            using var first = Guest.OnMainScreen();
            var client = Assert.Single(first.Server.Clients);
            client.Points = 345;
            first.Do("back");
            first.WaitFor("home screen");
            using var again = first.Restart();
            again.WaitFor("activity MainScreenActivity");
            again.WaitFor("345");
            Assert.Single(again.Server.Clients);
        }

        /// <summary>
        /// The force-update outage is set before the restart, so the check happens at launch.
        /// Confirming the dialog returns to the home screen.
        /// </summary>
        [Fact]
        public void ABuildTheServerNoLongerServesIsToldToUpdateAndOkClosesTheApp()
        {
            using var first = Guest.OnMainScreen();
            first.Server.Loyalty.Outage = "force-update";
            using var later = first.Restart();
            later.WaitFor("Please update the app to continue");
            later.Do("tap dialog_positive_button");
            later.WaitFor("home screen");
        }

        /// <summary>
        /// Built with new AppOnDevice rather than Guest, so the language and city choices appear.
        /// The offline failure must offer a retry, and that retry must succeed once the device is
        /// back online.
        /// </summary>
        [Fact]
        public void AFailedFirstLaunchIsTriedAgainOnceTheNetworkIsBack()
        {
            using var app = new AppOnDevice();
            app.WaitFor("Choose your language");
            app.Do("online off");
            app.Do("pick choice_list 0");
            app.Do("tap dialog_positive_button");
            app.WaitFor("Failed first launch try again");
            app.Do("online on");
            app.Do("tap dialog_positive_button");
            app.WaitFor("Choose your city");
            app.Do("pick choice_list 0");
            app.Do("tap dialog_positive_button");
            app.WaitFor("activity MainScreenActivity");
        }
    }
}
