/*
 * Downloads the delivery menu and merges it with the user's current choices. ExecuteTask posts
 * sync-menu, then swaps in the new menu and clears WaitingForUpdateMenu under the model lock.
 * After that it schedules a save and notifies listeners. If any step throws before the lock, the
 * flag stays set.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Downloads the delivery menu (sync-menu). The cart is kept for the items that are still on
    /// the menu.
    /// </summary>
    public class SyncMenuTask : Task
    {
        public SyncMenuTask(bool isNecessaryTask) : base("SyncMenuTask", isNecessaryTask)
        {
        }

        public override void ExecuteTask()
        {
            var request = new SyncMenuRequest().GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            string response = ServerRequester.SendPostRequest(request, "sync-menu").Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            var menuResponse = new SyncMenuResponse(response);
            lock (Model.Lock)
            {
                ApplyResponseToModel(menuResponse);
                // Cleared inside the same lock as the swap, so no reader sees the new menu with
                // the flag still set, or the reverse.
                Engine.Instance.WaitingForUpdateMenu = false;
            }
            Engine.ScheduleSaveModelImmediately();
            LpBackend.Instance.NotifyOnMenuUpdated();
        }

        private void ApplyResponseToModel(SyncMenuResponse response)
        {
            var oldMenu = Engine.Instance.Model.Menu;
            var menu = response.Menu;
            // On the first sync there is no old menu, and the new one is taken as is. Otherwise
            // the delivery type and payment choice carry over, and cart counts are copied by item
            // id: an item no longer on the menu drops out of the cart.
            if (oldMenu != null)
            {
                menu.Type = oldMenu.Type;
                menu.SelectedPaymentOption = oldMenu.SelectedPaymentOption;
                foreach (var cartItem in oldMenu.GetCartItems())
                {
                    var item = menu.FindMenuItemById(cartItem.Id);
                    if (item != null)
                    {
                        item.OrderCount = cartItem.OrderCount;
                    }
                }
            }
            Engine.Instance.Model.Menu = menu;
        }
    }
}
