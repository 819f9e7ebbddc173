/*
 * Walks the digital-ordering and classic-delivery flows on the device and checks the orders the
 * server records. Static helpers build the common paths: pick-up at the first outlet, adding a
 * dish, checkout, a launch in Saint Petersburg, and a server whose clock is set to a chosen local
 * hour. Prices on screen and on the server are checked against their sums. Order status changes
 * are set on the server and brought in by Sync.
 */
using System.IO;
using System.Linq;
using BackendLibrary.Backend.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenlenex.Tests
{
    public class OrderingTests
    {
        /// <summary>Opens ordering from the main screen and picks the order up at the first coffee house.</summary>
        static void PickUpAtTverskaya(AppOnDevice app)
        {
            app.TapCard("Order online");
            app.WaitFor("How would you like to get your order?");
            // Option 1 of the radio group is pick-up, as the recorded ProcessType shows; place 0
            // is the Tverskaya outlet.
            app.Do("pick radio_group 1");
            app.Do("pick place_container 0");
            Assert.Contains("\"Fenlenex on Tverskaya\"", app.WaitFor("activity DigitalOrderingMainActivity"));
        }

        static void AddDish(AppOnDevice app, string category, string dish)
        {
            // Taps the category in the menu's list and the dish inside the category's list, then
            // adds it. Back returns to the menu, ready for the next dish.
            app.TapCard(category, "recycler_view");
            app.TapCard(dish, "categoryRecycler");
            app.Do("tap action_button");
            app.Do("back");
        }

        /// <summary>Checks the cart out under the name Ivan with the first payment way, and waits for the order to be accepted.</summary>
        static void PlaceOrder(AppOnDevice app)
        {
            app.Do("tap cart_panel");
            app.Do("tap cart_order");
            // Only the name is typed, and the payment choice is left as it is.
            app.Do("type answers_input Ivan");
            app.Do("tap pay_button");
            app.WaitFor("is accepted!");
        }

        /// <summary>First launch in Saint Petersburg (the classic delivery menu), hints read.</summary>
        internal static AppOnDevice InSaintPetersburg(Server.Host server = null)
        {
            // Built with new AppOnDevice rather than FirstLaunch, so the language and city choices
            // come up: language 0, then city entry 1.
            var app = new AppOnDevice(server);
            app.WaitFor("Choose your language");
            app.Do("pick choice_list 0");
            app.Do("tap dialog_positive_button");
            app.WaitFor("Choose your city");
            app.Do("tap action_button");
            app.Do("pick choice_list 1");
            app.Do("tap dialog_positive_button");
            app.WaitFor("permission prompt");
            app.Do("permission deny");
            app.ReadHints();
            return app;
        }

        /// <summary>A fresh server whose clock reads this hour in Saint Petersburg (UTC+3) whenever the test runs.</summary>
        static Server.Host ServerAtHour(int hour)
        {
            var server = AppOnDevice.NewServer();
            // The 45 is two days minus the three-hour offset, which keeps the sum positive. For
            // example, hour 12 with UTC at 10:30 gives (45 + 12 - 10.5) % 24 = 22.5 hours, so the
            // clock reads 09:00 UTC, which is 12:00 in Saint Petersburg.
            server.MoveClock(System.TimeSpan.FromHours((45 + hour - System.DateTime.UtcNow.TimeOfDay.TotalHours) % 24));
            return server;
        }

        /// <summary>Puts the classic delivery menu's second dish of its first category in the cart.</summary>
        static void AddDeliveryDish(AppOnDevice app)
        {
            app.TapCard("Delivery");
            app.Do("pick list_container 0");
            app.Do("tap cardView[1]");
            app.Do("tap add_to_cart_control");
        }

        [Fact]
        public void APickUpOrderIsConfiguredPaidInCashAndFollowedFromTheMainScreen()
        {
            using var app = Guest.OnMainScreen();
            PickUpAtTverskaya(app);
            app.TapCard("Coffee", "recycler_view");
            app.TapCard("Americano", "categoryRecycler");
            app.Do("tap do_modifier_header[0]");
            app.Do("tap select[1]");
            app.Do("tap do_modifier_header[1]");
            app.Do("tap select[2]");
            app.Do("tap select[3]");
            app.Do("tap tvIncreaseCount");
            // Large +60, the first syrup free, the second +40: (180 + 60 + 40) x 2.
            Assert.Contains("#priceText \"560.00 ₽\"", app.Screen);
            app.Do("tap action_button");
            Assert.Contains("#cart_price \"560.00 ₽\"", app.Screen);
            app.Do("tap cart_panel");
            Assert.Contains("\"Large, Vanilla syrup, Caramel syrup\"", app.Screen);
            app.Do("tap cart_order");
            app.Do("type answers_input Ivan");
            // The server records payment option 1 as CACHE_COURIER and the pick-up as PICKUP.
            app.Do("pick payment_type_group 1");
            app.Do("tap pay_button");
            app.WaitFor("is accepted!");
            Assert.Contains("#order_status_mtable_number \"#P-001\"", app.Screen);
            var order = Assert.Single(app.Server.State.DoOrders);
            Assert.Equal((560m, "CACHE_COURIER", "PICKUP"), (order.Total, order.PaymentType, order.ProcessType));
            app.Do("tap actionButton");
            Assert.Contains("#orderStatusText \"Accepted\"", app.WaitFor("activity MainScreenActivity"));
            // Statuses are set on the server and reach the app only after Sync. Cooking shows on
            // the main screen, and CANCELLED removes the order from it.
            app.Server.SetDoOrderStatus(order.Id, "Cooking");
            app.Sync();
            app.WaitFor("Cooking");
            app.Do("tap orderNumberText");
            Assert.Contains("activity DigitalOrderingOrderInfoActivity", app.Screen);
            Assert.Contains("#ItemName \"Americano\"", app.Screen);
            Assert.Contains("#orderTotal \"560.00 ₽\"", app.Screen);
            app.Do("back");
            app.Server.SetDoOrderStatus(order.Id, "CANCELLED");
            app.Sync();
            // The body is empty because the condition waits and checks, for up to 150 rounds,
            // until the status line is gone.
            for (var i = 0; i < 150 && app.Do("wait 200").Contains("#orderStatusText"); i++)
            {
            }
            Assert.DoesNotContain("#orderStatusText", app.Screen);
        }

        [Fact]
        public void OptionGroupsKeepTheirMinimumAndMaximum()
        {
            using var server = AppOnDevice.NewServer();
            var groups = server.Catalogue.DigitalOrdering.Groups;
            // Syrup's minimum is raised to 2 before the app starts, so the app has it from its
            // first launch.
            groups.Single(g => g.Title == "Syrup").Min = 2;
            using var app = Guest.OnMainScreen(server);
            PickUpAtTverskaya(app);
            app.TapCard("Coffee", "recycler_view");
            app.TapCard("Latte", "categoryRecycler");
            app.Do("tap action_button");
            Assert.Contains("Syrup: choose at least 2", app.Screen);
            app.Do("tap do_modifier_header[1]");
            app.Do("tap select[2]");
            // One syrup is still below the minimum, so adding is refused again and the item screen
            // stays open.
            app.Do("tap action_button");
            Assert.Contains("activity DigitalOrderingItemActivity", app.Screen);
            app.Do("tap select[3]");
            app.Do("tap do_modifier_header[2]");
            app.Do("tap select[5]");
            app.Do("tap select[6]");
            // Milk allows one choice: the second tap is refused, and its checkbox, the last one,
            // stays unchecked.
            Assert.Contains("Milk: at most 1", app.Screen);
            Assert.EndsWith("unchecked", app.Screen.Split('\n').Last(line => line.Contains("CheckBox#select")));
            app.Do("tap action_button");
            // 240 + 40 + 40 + 50 (oat milk).
            Assert.Contains("#cart_price \"370.00 ₽\"", app.Screen);
        }

        [Fact]
        public void ADeliveryBelowTheZoneMinimumIsRefused()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Order online");
            app.WaitFor("How would you like to get your order?");
            // Option 0 is delivery, and the address search must find the full address before a
            // place can be picked.
            app.Do("pick radio_group 0");
            app.Do("type address_input Tverskaya 7");
            app.Do("tap search_button");
            app.WaitFor("Tverskaya St, 7, Moscow, 125009");
            app.Do("pick place_container 0");
            app.WaitFor("activity DigitalOrderingMainActivity");
            AddDish(app, "Coffee", "Espresso");
            app.Do("tap cart_panel");
            app.Do("tap cart_order");
            // An espresso plus 150 for delivery stays below the zone's 600 minimum, so payment is
            // refused and no order reaches the server.
            Assert.Contains("\"Delivery: 150.00 ₽\"", app.Screen);
            app.Do("tap pay_button");
            app.WaitFor("The minimal order for delivery is 600.00 ₽");
            Assert.Empty(app.Server.State.DoOrders);
        }

        [Fact]
        public void RemovingACartLineAsksFirst()
        {
            using var app = Guest.OnMainScreen();
            PickUpAtTverskaya(app);
            AddDish(app, "Bakery", "Croissant");
            AddDish(app, "Desserts", "Cheesecake");
            app.Do("tap cart_panel");
            // The negative button keeps the line, and only the positive one removes it, leaving
            // the cheesecake's 280.
            app.Do("tap item_remove[0]");
            app.Do("tap dialog_negative_button");
            Assert.Contains("\"Croissant\"", app.Screen);
            app.Do("tap item_remove[0]");
            app.Do("tap dialog_positive_button");
            Assert.DoesNotContain("\"Croissant\"", app.Screen);
            Assert.Contains("#total_text \"280.00 ₽\"", app.Screen);
        }

        [Fact]
        public void ACartOlderThanTwoHoursIsDroppedWhenOrderingOpensAgain()
        {
            using var first = Guest.OnMainScreen();
            PickUpAtTverskaya(first);
            AddDish(first, "Bakery", "Croissant");
            // A restart within the two hours keeps the cart, so the croissant's 120 is still
            // there.
            using var fresh = first.Restart();
            fresh.WaitFor("activity MainScreenActivity");
            fresh.ReadHints();
            fresh.TapCard("Order online");
            Assert.Contains("#cart_price \"120.00 ₽\"", fresh.WaitFor("cart_price"));
            var cache = Path.Combine(fresh.DataDir, "Documents", "do_menu_file");
            // The app is stopped before the cache file is edited, and the edited file is then read
            // by a new app on the same data directory.
            fresh.Quit();
            var engine = JObject.Parse(Crypto.LpDecryptString(File.ReadAllText(cache)));
            // Moves the last change back by 2 * 3600 * 1000 + 60 * 1000 = 7,260,000, which is two
            // hours and one minute in milliseconds, just past the limit.
            engine["CurrentOrder"]["LastChangeTimestamp"] = (long)engine["CurrentOrder"]["LastChangeTimestamp"] - 2 * 3600 * 1000 - 60 * 1000;
            File.WriteAllText(cache, Crypto.LpEncryptString(engine.ToString()));
            using var late = new AppOnDevice(fresh.Server, fresh.DataDir);
            late.WaitFor("activity MainScreenActivity");
            late.ReadHints();
            late.TapCard("Order online");
            // The old cart is dropped, so ordering starts again from the question of how to get
            // the order rather than from the menu.
            late.WaitFor("How would you like to get your order?");
        }

        [Fact]
        public void APresentIsTakenInAnOrderFromItsCard()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Order online");
            app.WaitFor("How would you like to get your order?");
            app.Do("back");
            app.TapCard("Welcome cappuccino");
            app.Do("tap navigation_button_single");
            // The present is taken into an order from its own card, and the hint must be tapped
            // before ordering opens.
            app.Do("tap redeem_in_order_button");
            app.WaitFor("Order ahead and skip the queue");
            app.Do("tap do_hint_highlight");
            app.WaitFor("How would you like to get your order?");
            app.Do("pick radio_group 1");
            app.Do("pick place_container 0");
            app.WaitFor("activity DigitalOrderingMainActivity");
            app.TapCard("Your presents", "recycler_view");
            Assert.Contains("\"Welcome cappuccino\"", app.Do("tap menuItemCard[0]"));
            app.Do("tap action_button");
            PlaceOrder(app);
            var order = Assert.Single(app.Server.State.DoOrders);
            // The present alone costs nothing, and the server marks present 101 as used once by
            // the client.
            Assert.Equal(0m, order.Total);
            Assert.Equal(101, Assert.Single(order.Gifts).Id);
            Assert.Contains(101, app.Client().UsedOnce);
        }

        [Fact]
        public void AGiftInAnOrderNeedsThePointsItCostsAndTheOrderSpendsThem()
        {
            using var app = Guest.OnMainScreen();
            // 40 points are below the croissant's 50, so the order is refused. SetPoints replaces
            // the total, so the 60 given next is the whole balance, and 60 - 50 leaves 10.
            app.GivePoints(40);
            PickUpAtTverskaya(app);
            app.TapCard("Your presents", "recycler_view");
            Assert.Contains("\"Croissant for 50 points\"", app.Do("tap menuItemCard[1]"));
            Assert.Contains("Not enough points for the presents in the order", app.Do("tap action_button"));
            app.GivePoints(60);
            app.Do("tap action_button");
            PlaceOrder(app);
            Assert.Equal((50, 10), (Assert.Single(app.Server.State.DoOrders).GiftPoints, app.Client().Points));
        }

        [Fact]
        public void TheClassicDeliveryCartChecksTheMinimumAndTheZipBeforeTheOrderIsSent()
        {
            using var server = ServerAtHour(12);
            using var app = InSaintPetersburg(server);
            AddDeliveryDish(app);
            // The plus makes two dishes. The 440 subtotal shows a dish price of 220 and is below
            // the 500 minimum, so checkout is refused.
            app.Do("tap plus_button");
            app.Do("tap cart_panel");
            Assert.Contains("\"Subtotal: 440.00 ₽\"", app.Screen);
            app.Do("tap cart_order");
            Assert.Contains("The minimal order for delivery is 500.00 ₽", app.Screen);
            app.Do("tap dialog_positive_button");
            app.Do("back");
            // A third dish brings the subtotal to 660, and with 150 for delivery the order is 810,
            // as the confirmation asks.
            app.Do("tap plus_button");
            app.Do("tap cart_panel");
            app.Do("tap cart_order");
            app.Do("tap dialog_positive_button");
            app.Do("type answers_input[0] Nevsky Ave, 28");
            app.Do("type answers_input[1] 101000");
            app.Do("type answers_input[2] +79161234567");
            app.Do("tap navigation_button_single");
            // Postal code 101000 is refused, while 191011 passes and the server keeps it among the
            // order's answers.
            Assert.Contains("We do not deliver to this postal code yet", app.Screen);
            app.Do("tap dialog_positive_button");
            app.Do("type answers_input[1] 191011");
            app.Do("wait 1000");
            app.Do("tap navigation_button_single");
            // Payment choice 0 is recorded as cache-courier.
            app.Do("pick choice_list 0");
            app.Do("tap dialog_positive_button");
            Assert.Contains("Delivery costs 150.00 ₽. Order for 810.00 ₽?", app.Screen);
            app.Do("tap dialog_positive_button");
            app.WaitFor("is accepted");
            var order = Assert.Single(app.Server.State.DeliveryOrders);
            Assert.Equal(("cache-courier", "191011"), (order.PaymentOption, order.Answers[22]));
            app.Do("tap dialog_positive_button");
            // After the accepted order the cart panel is gone, so the cart was emptied.
            Assert.DoesNotContain("#cart_panel", app.Screen);
        }

        [Fact]
        public void AfterTheDeliveryHoursTheCartWarnsAndThenGoesOn()
        {
            // 23:00 local time is past the 22:00 closing, so checkout first warns about the hours
            // and then goes on to the minimum check.
            using var server = ServerAtHour(23);
            using var app = InSaintPetersburg(server);
            AddDeliveryDish(app);
            app.Do("tap cart_panel");
            Assert.Contains("We deliver every day from 09:00 to 22:00", app.Do("tap cart_order"));
            Assert.Contains("The minimal order for delivery is 500.00 ₽", app.Do("tap dialog_positive_button"));
        }
    }
}
