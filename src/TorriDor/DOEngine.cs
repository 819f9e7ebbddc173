/*
 * Holds the serializable digital-ordering state: the ordering processes, the menu catalog
 * (categories, positions, group modifiers and modifiers), paid orders, recent delivery places and
 * the order being built. UpdateProcessesAndFormsIfNeeded refreshes the processes and attaches a
 * form to each one, then drops the current order if the processes were reloaded. UpdateAndShowMenu
 * reloads the catalog, prunes gift items from the cart and shows the main screen. The cart methods
 * check that the zone accepts orders and that required modifier groups are filled before they
 * change CurrentOrder and save the menu cache. Title, ShowDOCartScreen, the AddCartItem overloads
 * and PerformCheckout read CurrentOrder without a null check, so an order must exist before any of
 * them runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary;
using TorriDor.Utils;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.UtilsFolder;
using BackendLibrary.UserInterface;
using TorriDor.Modules.DigitalOrdering.Tasks;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using TorriDor.Modules.DigitalOrdering;

namespace TorriDor
{
    /// <summary>
    /// KnownType lists the derived types that can appear in members declared with a base type, so
    /// the DataContract serializer can write and read them back.
    /// </summary>
    [Serializable, DataContract, KnownType(typeof(DOPosition)), KnownType(typeof(DOProcess)), KnownType(typeof(DOCartPosition)), KnownType(typeof(DOOrder)), KnownType(typeof(DOMenuPosition)), KnownType(typeof(DOGiftPosition))]
    public class DOEngine
    {
        public string Title
        {
            get
            {
                // A menu process takes its title from MenuTitle. Every other process type expects
                // the current zone to be a DOOutlet and uses that outlet's name.
                if (this.CurrentOrder.Process.Type == DOProcessType.Menu)
                {
                    return this.MenuTitle;
                }
                return (this.CurrentOrder.CurrentZone as DOOutlet).Name;
            }
        }

        [DataMember]
        public string MenuTitle { get; set; }

        [DataMember]
        public string ProcessesTitle { get; set; }

        [DataMember]
        public int PresentsCategoryId { get; set; }

        [DataMember]
        public int FavoritesCategoryId { get; set; }

        [DataMember]
        public long ProcessesVersion { get; set; }

        [DataMember]
        public long SavedVersion { get; set; }

        [DataMember]
        public List<DOProcess> Processes { get; set; }

        [DataMember]
        public List<DOCategory> Categories { get; set; }

        [DataMember]
        public List<DOPosition> MenuPositions { get; set; }

        [DataMember]
        public List<DOGroupModifier> GroupModifiers { get; set; }

        [DataMember]
        public List<DOModifier> Modifiers { get; set; }

        [DataMember]
        public List<DOPaidOrder> Orders { get; set; }

        [DataMember]
        public List<Place> LastDeliveryPlaces { get; set; }

        [DataMember]
        public DOOrder CurrentOrder { get; set; }

        public DOEngine()
        {
            LastDeliveryPlaces = new List<Place>();
            Orders = new List<DOPaidOrder>();
            Processes = new List<DOProcess>();
            Categories = new List<DOCategory>();
            MenuPositions = new List<DOPosition>();
            GroupModifiers = new List<DOGroupModifier>();
            Modifiers = new List<DOModifier>();

            SavedVersion = 0;
            ProcessesVersion = 0;
        }

        /// <summary>
        /// Clears only the catalog lists and SavedVersion, so MenuVersion reports 0 afterwards.
        /// Processes, ProcessesVersion, Orders and CurrentOrder are left untouched.
        /// </summary>
        public void ResetVersion()
        {
            Categories = new List<DOCategory>();
            MenuPositions = new List<DOPosition>();
            GroupModifiers = new List<DOGroupModifier>();
            Modifiers = new List<DOModifier>();

            SavedVersion = 0;
        }

        public long MenuVersion
        {
            get
            {
                // MenuVersion is the highest Version found across all four catalog lists and
                // SavedVersion. An empty list counts as 0 because Max throws on an empty sequence.
                // For example, if the categories peak at 5, the positions at 9, both modifier
                // lists are empty and SavedVersion is 7, the result is 9.
                long categoriesVersion = Categories.Count > 0
                    ? Categories.Max(item => item.Version)
                    : 0;
                long menuPositionsVersion = MenuPositions.Count > 0
                    ? MenuPositions.Max(item => item.Version)
                    : 0;
                long groupModifiersVersion = GroupModifiers.Count > 0
                    ?GroupModifiers.Max(item => item.Version)
                    : 0;
                long modifiersVersion = Modifiers.Count > 0
                    ? Modifiers.Max(item => item.Version)
                    : 0;
                return Math.Max(Math.Max(Math.Max(Math.Max(categoriesVersion, menuPositionsVersion), groupModifiersVersion), modifiersVersion), SavedVersion);
            }
        }


        public List<DOProcess> SortedProcesses
        {
            get
            {
                // Sorts Processes in place, highest priority first. List.Sort is not stable, so
                // processes with equal priority may change their relative order on each read.
                Processes.Sort(PriorityComparatorProcesses);
                return Processes;
            }
        }

        public List<DOCartPosition> GetCartItemsList()
        {
            if (CurrentOrder != null)
            {
                return CurrentOrder.GetCartItemsList();
            }

            // Returns a fresh empty list when there is no order, so callers never receive null.
            return new List<DOCartPosition>();
        }

        public void ShowDOCartScreen()
        {
            List<LPImage> imagesToLoad = new List<LPImage>();
            // Collects the cart images that are not loaded yet. The screen is shown first, and
            // only then are those images queued at high priority.
            foreach (DOCartPosition cartItem in CurrentOrder.GetCartItemsList())
            {
                if (!cartItem.Image.IsLoaded())
                {
                    imagesToLoad.Add(cartItem.Image);
                }
            }
            LpBackend.Instance.Frontend.ShowDOCartScreen();
            Engine.ScheduleHighPriorityLoadLpImages(imagesToLoad);
        }

        public List<IMainScreenElement> GetCategoriesViews()
        {
            List<IMainScreenElement> categoryViews = new List<IMainScreenElement>();

            // Sorts the shared Categories list in place, so the returned views come out in
            // descending priority.
            Categories.Sort(PriorityComparatorCategories);

            foreach (DOCategory category in Categories)
            {
                if (category.State != DOEntityState.Deleted)
                {
                    // The presents and favorites categories are shown whenever they are not
                    // deleted, even if they have no positions. Any other category needs at least
                    // one active menu position.
                    if (category.Id == this.PresentsCategoryId || category.Id == this.FavoritesCategoryId)
                    {
                        categoryViews.Add(category);
                    }
                    else if (MenuPositions.Any(arg => arg.CategoryId == category.Id && arg.State == DOEntityState.Active))
                    {
                        // if exists positions from this category
                        categoryViews.Add(category);
                    }
                }
            }

            return categoryViews;
        }


        #region Format Price

        internal static string FormatPriceString(decimal price)
        {
            // Clones the invariant format so the space group separator does not alter the shared
            // culture. With "#,#.00", 1234.5 becomes "1 234.50". A value below 1 has no leading
            // digit, so 0.5 becomes ".50" and the next step turns it into "0.50".
            NumberFormatInfo afmt = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            afmt.NumberGroupSeparator = " ";
            string priceStr = price.ToString("#,#.00", afmt);
            if (priceStr.StartsWith("."))
            {
                priceStr = priceStr.Insert(0, "0");
            }
            return LpBackend.Instance.CurrencyFormat(priceStr);
        }
        #endregion

        #region Sort processes

        /// <summary>
        /// Orders processes by descending priority: a process with priority 10 sorts before one
        /// with 3, and equal priorities compare as 0.
        /// </summary>
        private static int PriorityComparatorProcesses(DOProcess first, DOProcess second)
        {
            if (first.Priority != second.Priority)
            {
                return first.Priority > second.Priority ? -1 : 1;
            }
            return 0;
        }

        /// <summary>
        /// Uses the same descending-priority rule for categories. It is public so that other code
        /// can sort categories the same way.
        /// </summary>
        public static int PriorityComparatorCategories(DOCategory first, DOCategory second)
        {
            if (first.Priority != second.Priority)
            {
                return first.Priority > second.Priority ? -1 : 1;
            }
            return 0;
        }
        #endregion

        public bool AddCartItem(DOCartPosition item)
        {
            DOGroupModifier temp;
            // Calls the full overload and discards the group that would have been shown to the
            // user.
            return AddCartItem(item, out temp);
        }
        public bool AddCartItem(DOCartPosition item, out DOGroupModifier groupModifierToShow)
        {
            groupModifierToShow = null;
            // The availability check reads the order from LpBackend.Instance.DOEngine, while the
            // steps below use this instance's CurrentOrder. Both refer to the same order only when
            // this engine is the registered one.
            DOOrder currentOrder = LpBackend.Instance.DOEngine.CurrentOrder;
            if (!currentOrder.CurrentZone.IsOrderingAvailable())
            {
                LpBackend.Instance.Frontend.ShowPopup(I18N.WE_CANNOT_PROCESS_YOUR_ORDER(currentOrder.CurrentZone));
                return false;
            }

            DOPosition position = item.Position;
            // Every required group (MinModifiersCount of 1 or more) must have at least its minimum
            // number of selections. For example, a group with a minimum of 2 and one chosen
            // modifier fails. The first failing group is handed back through the out parameter,
            // and a popup is shown.
            foreach (DOGroupModifier gm in position.GroupModifiers)
            {
                if (gm.Required)
                {
                    if (
                        !item.Modifiers.ContainsKey(gm.Id) ||
                        (item.Modifiers.ContainsKey(gm.Id) && item.Modifiers[gm.Id].Count < gm.MinModifiersCount))
                    {
                        groupModifierToShow = gm;
                        LpBackend.Instance.Frontend.ShowPopup(I18N.ORDERING_MIN_OPTIONS(gm.MinModifiersCount, gm.Title));
                        return false;
                    }
                }
            }

            // The item gets a final veto here. If TryAdd returns false, the cart is not changed
            // and nothing is saved.
            if (!item.TryAdd())
            {
                return false;
            }
            DOCartPosition positionInCart = this.CurrentOrder.Entities.FirstOrDefault(arg => arg.Id == item.Id);
            // An item with the same Id is merged into the existing entry by adding its count, but
            // only when the position has no group modifiers. Positions with group modifiers always
            // get a new cart entity, so entries with different modifier choices stay separate.
            if (positionInCart != null && position.GroupModifiers.Count <= 0)
            {
                positionInCart.Count += item.Count;
            }
            else
            {
                CurrentOrder.AddCartEntity(item);
            }

            // Persists the cache after every successful add.
            DOCache.SaveMenu();
            return true;
        }

        internal void RemoveCartItem(DOCartPosition item, Action successCallback, Action cancelCallback)
        {
            // The item is removed only when the user confirms. successCallback is called without a
            // null check, so callers must pass one. cancelCallback may be null.
            ApplicationMessage.CreateOkCancelMessage(
                I18N.DELETE_POSITION_FROM_CART(item),
                null,
                null,
                () =>
                {
                    CurrentOrder.RemoveCartEntity(item);
                    successCallback();
                },
                () =>
                {
                    if (cancelCallback != null)
                    {
                        cancelCallback();
                    }
                });
        }

        public void GetCenterCoordinate(
            DOProcess process, 
            out double minlatitude, 
            out double minlongitude, 
            out double maxlatitude, 
            out double maxlongitude
        ) {
            // Computes the bounding box of the process's outlets. The start values ensure the
            // first outlet sets all four bounds. For example, outlets at (55.7, 37.6) and (55.8,
            // 37.5) give a minimum latitude of 55.7, a minimum longitude of 37.5, a maximum
            // latitude of 55.8 and a maximum longitude of 37.6. If Outlets is null or empty, the
            // start values remain, so each minimum is larger than its maximum.
            minlatitude = double.MaxValue;
            minlongitude = double.MaxValue;
            maxlatitude = double.MinValue;
            maxlongitude = double.MinValue;

            foreach (DOOutlet outlet in process.Outlets ?? new List<DOOutlet>())
            {
                if (minlatitude > outlet.Latitude)
                {
                    minlatitude = outlet.Latitude;
                }
                if (minlongitude > outlet.Longitude)
                {
                    minlongitude = outlet.Longitude;
                }
                if (maxlatitude < outlet.Latitude)
                {
                    maxlatitude = outlet.Latitude;
                }
                if (maxlongitude < outlet.Longitude)
                {
                    maxlongitude = outlet.Longitude;
                }
            }
        }

        public enum PaymentTypes
        {
            CacheCourier = 0,
            BankCardCourier = 1,
            BankCardApp = 2,
            ApplePay = 3,
            AndroidPay = 4
        }

        public void DeleteAllCreatedOrders()
        {
            // Only drops the order being built. The paid Orders list is kept.
            CurrentOrder = null;
        }

        /// <summary>
        /// Contains no await, so it runs synchronously. It copies the process form onto the order
        /// and resets the ASAP time before the checkout screen reads them.
        /// </summary>
        public async void PerformCheckout()
        {
            CurrentOrder.Form = this.CurrentOrder.Process.Form;
            CurrentOrder.ResetAsapTime();

            LpBackend.Instance.Frontend.ShowDOCheckoutScreen();
        }

        public async Task UpdateAndShowMenu()
        {
            LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.LOADING);
            bool success = await new UpdateMenuTask().Execute();

            // When the menu update fails, the loading indicator is hidden, a message is shown, and
            // the cart and screen are left unchanged.
            if (!success)
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.Default, I18N.SORRY_FUNCTION_UNVAILABLE, null);
                return;
            }
            if (CurrentOrder != null && CurrentOrder.Entities.Count > 0)
            {
                // Removes a gift item from the cart once its linked present is no longer among the
                // shown cards. The loop runs over a copy of Entities, so removing entries does not
                // break the enumeration.
                foreach (DOCartPosition cartPosition in new List<DOCartPosition>(CurrentOrder.Entities).Where(arg => arg.Position is DOGiftPosition))
                {
                    DOGiftPosition present = (DOGiftPosition) cartPosition.Position;
                    if (Engine.Instance.Model.ShownCards.FirstOrDefault(arg => arg.Id == present.LinkedPresent.Id) == null)
                    {
                        CurrentOrder.Entities.Remove(cartPosition);
                    }
                }
            }




            // process menu stuff
            LpBackend.Instance.Frontend.HideLoadingIndicator();
            LpBackend.Instance.Frontend.ShowDOMainScreen();

            // Sorts the categories after the main screen is shown, then queues only the category
            // images that exist and are not loaded yet.
            Categories.Sort(PriorityComparatorCategories);

            Engine.ScheduleHighPriorityLoadLpImages(
                Categories.Where(mp => mp.Image != null && !mp.Image.IsLoaded()).Select(mp => mp.Image).ToList());
        }

        public async Task<bool> UpdateProcessesAndFormsIfNeeded()
        {
            try
            {
                bool wasUpdate = false;
                // Processes are fetched again only when the model flag is set. The flag is cleared
                // only after a successful fetch, so a failed fetch is retried on the next call.
                if (Engine.Instance.Model.NeedToUpdateProcesses)
                {
                    wasUpdate = true;
                    LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.LOADING);
                    bool success = await new UpdateProcessesTask().Execute();

                    if (!success)
                    {
                        LpBackend.Instance.Frontend.HideLoadingIndicator();
                        ApplicationMessage.CreateOkMessage(MessageLogicType.Default, I18N.SORRY_FUNCTION_UNVAILABLE, null);
                        return false;
                    }
                    Engine.Instance.Model.NeedToUpdateProcesses = false;
                }
                // A process with a nonzero FormId uses the model's form for that id and version if
                // one exists. Otherwise the form is downloaded. wasUpdate prevents the loading
                // indicator from being shown a second time when the process fetch already showed
                // it.
                foreach (DOProcess doProcess in Processes)
                {
                    if (doProcess.FormId != 0)
                    {
                        Form form;
                        //  проверяем есть ли форма
                        if (LpBackend.Instance.GetFormFromModel(doProcess.FormId, doProcess.FormVersion) != null)
                        {
                            form = LpBackend.Instance.GetFormFromModel(doProcess.FormId, doProcess.FormVersion);
                        }
                        else
                        {
                            if (!wasUpdate)
                            {
                                // else download
                                LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.LOADING);
                            }
                            form = await new GetFormTask(doProcess.FormId, doProcess.FormVersion).GetForm();
                        }
                        // set form
                        doProcess.Form = form;
                    }
                }
                // The indicator is hidden once, after all forms have been resolved.
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                if (wasUpdate)
                {
                    // Reloaded processes invalidate the order being built, so it is dropped.
                    DeleteAllCreatedOrders();
                }
            }
            catch (Exception e)
            {
                // Any exception during the fetch or the form loading ends up here and returns
                // false. Forms already assigned to earlier processes stay assigned.
                LpLogger.LOG_W("Cannot update processes or form", e);
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.Default, I18N.SORRY_FUNCTION_UNVAILABLE, null);
                return false;
            }

            return true;
        }
    }
}
