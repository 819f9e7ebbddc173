/*
 * A delivery-menu section that holds its menu cards. It exposes them sorted as general cards,
 * totals their order counts, and finds a category by id in the current model's menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.UserInterface;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// A category of the delivery menu with its menu cards.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MenuCategory : AbstractSection
    {
        [DataMember]
        public List<MenuCard> MenuCards { get; set; }

        public MenuCategory()
        {
            MenuCards = new List<MenuCard>();
        }

        public MenuCategory(int id, int priority, string name, string description, long version, string imageUrl)
            : base(id, priority, name, description, version, LPImage.CreateMenuCategoryImage(id, version, imageUrl))
        {
            MenuCards = new List<MenuCard>();
        }

        /// <summary>
        /// The category's cards, highest priority first.
        /// </summary>
        public override List<Card> Cards
        {
            get
            {
                // A copy is sorted, so MenuCards keeps its own order and each call returns a new
                // list.
                var cards = new List<MenuCard>(MenuCards);
                cards.Sort(AbstractCard.PriorityComparator);
                return cards.Cast<Card>().ToList();
            }
        }

        public int GetOrderCount()
        {
            // Negative counts count as zero: 2, -1 and 3 give 5.
            return MenuCards.Sum(card => Math.Max(0, card.OrderCount));
        }

        public static MenuCategory FindCategoryById(int id)
        {
            var menu = Engine.Instance.Model.Menu;
            // Returns null when the model has no menu or when no category has that id.
            return menu == null ? null : menu.Categories.FirstOrDefault(category => category.Id == id);
        }

        public override MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
        {
            // Always the simple card element, whatever screen type is passed.
            return MainScreenElementType.SimpleCardElement;
        }
    }
}
