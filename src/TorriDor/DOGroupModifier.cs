/*
 * Describes a group of selectable modifiers for a menu position. MinModifiersCount and
 * MaxModifiersCount decide whether the group is required and whether it is single-choice or
 * multi-choice. The free type, free price, free quantity, priority and collapsibility are not
 * stored on the group: each is read from the position's GroupModifiersSettings entry whose Id
 * matches this group's Id. Modifier and default-modifier ids are resolved against the Modifiers
 * list of LpBackend.Instance.DOEngine, and ids with no match are skipped.
 */
using BackendLibrary;
using TorriDor;
using TorriDor.Modules.DigitalOrdering;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.UtilsFolder;
using BackendLibrary.Utils.i18n;

namespace TorriDor
{
    [System.Serializable, DataContract]
    public class DOGroupModifier : BaseDOEntity
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public int MinModifiersCount { get; set; }

        [DataMember]
        public int MaxModifiersCount { get; set; }



        public SelectionTypes SelectionType
        {
            get
            {
                // Only an exact minimum and maximum of 1 gives SelectOne. A minimum of 0 with a
                // maximum of 1 is Multiselect.
                if (MinModifiersCount == 1 && MaxModifiersCount == 1)
                {
                    return SelectionTypes.SelectOne;
                }
                else
                {
                    return SelectionTypes.Multiselect;
                }
            }
        }

        public bool Required
        {
            get
            {
                return MinModifiersCount >= 1;
            }
        }

        
        /// <summary>
        /// GetSettings returns null when the position has no setting for this group. This accessor
        /// and the ones below it dereference the result directly, so the position must carry such a
        /// setting.
        /// </summary>
        public DOGroupModifierSetting.FreeTypes FreeType(DOPosition position)
        {
            return GetSettings(position).FreeType;
        }

        public DOGroupModifierSetting.Collapsible CollapsibleType(DOPosition position)
        {
            DOGroupModifierSetting.Collapsible result = GetSettings(position).CollapsibleType;
            // An unset Default is resolved from Required: optional groups collapse, and required
            // groups stay expanded.
            if (result == DOGroupModifierSetting.Collapsible.Default)
            {
                if (!Required)
                {
                    return DOGroupModifierSetting.Collapsible.True;
                }
                else
                {
                    return DOGroupModifierSetting.Collapsible.False;
                }
                
            }

            return result;
        } 

        public decimal FreePrice(DOPosition position)
        {
            return GetSettings(position).FreePrice;
        }

        public int FreeQuantity(DOPosition position)
        {
            return GetSettings(position).FreeQuantity;
        }

        public long GetPriority(DOPosition position)
        {
            return GetSettings(position).Priority;
        }

        private DOGroupModifierSetting GetSettings(DOPosition position)
        {
            return position.GroupModifiersSettings.FirstOrDefault(arg => arg.Id == this.Id);
        }

        public enum SelectionTypes
        {
            SelectOne,
            Multiselect,
            /// <summary>
            /// CheckBox has the same value as Multiselect, so comparisons and switch cases cannot
            /// tell the two apart.
            /// </summary>
            CheckBox = Multiselect
        }

        [DataMember]
        public List<int> DefaultModifierIds { get; set; }

        [DataMember]
        public List<int> ModifierIds { get; set; }


        public List<DOModifier> Modifiers
        {
            get
            {
                List<DOModifier> modifiers = new List<DOModifier>();
                // The result keeps the order of ModifierIds, and ids not found in the engine are
                // dropped. Unlike DefaultModifiers, this getter expects ModifierIds to be
                // non-null, and the constructor does not set it.
                foreach (int modifierId in ModifierIds)
                {
                    DOModifier modifier = LpBackend.Instance.DOEngine.Modifiers.FirstOrDefault(arg => arg.Id == modifierId);
                    if (modifier != null)
                    {
                        modifiers.Add(modifier);
                    }
                }

                return modifiers;
            }
        }

        public string DefaultModifiersText
        {
            get
            {
                string result = "";
                // Each read of DefaultModifiers builds a new list from the engine. The titles are
                // joined with ", ", for example "Cheese, Ham". With no resolvable defaults, the
                // localized "not added" text is returned.
                if (DefaultModifiers != null && DefaultModifiers.Count > 0)
                {
                    for (int i = 0; i < DefaultModifiers.Count; i++)
                    {
                        DOModifier possibleModifier = DefaultModifiers[i];
                        result += possibleModifier.Title;
                        if (i != DefaultModifiers.Count - 1)
                        {
                            result += ", ";
                        }
                    }
                }
                else
                {
                    return I18N.MODIFIERS_WERE_NOT_ADDED;
                }

                return result;
            }
        }

        public List<DOModifier> DefaultModifiers
        {
            get
            {
                List<DOModifier> modifiers = new List<DOModifier>();
                if (DefaultModifierIds != null)
                {
                    foreach (int modifierId in DefaultModifierIds)
                    {
                        DOModifier modifier = LpBackend.Instance.DOEngine.Modifiers.FirstOrDefault(arg => arg.Id == modifierId);
                        if (modifier != null)
                        {
                            modifiers.Add(modifier);
                        }
                    }
                }

                return modifiers;
            }
        }






        public DOGroupModifier()
        {
            DefaultModifierIds = new List<int>();

            MinModifiersCount = 0;
            // By default a group is optional (minimum 0) and has no practical upper limit.
            MaxModifiersCount = int.MaxValue;
        }


        /// <summary>
        /// Orders groups by descending priority as set for the given position.
        /// </summary>
        public static int PriorityComparator(DOPosition position, DOGroupModifier first, DOGroupModifier second)
        {
            if (first.GetPriority(position) != second.GetPriority(position))
            {
                return first.GetPriority(position) > second.GetPriority(position) ? -1 : 1;
            }
            return 0;
        }

        public string GetFreeOptionsString(DOPosition position)
        {
            string result = "";
            // A free-options header is produced only for multi-choice groups whose free quantity
            // is below the maximum. For example, a maximum of 5 with 2 free shows a header, while
            // 5 free out of 5 shows none.
            if (this.SelectionType == SelectionTypes.Multiselect && this.FreeQuantity(position) < this.MaxModifiersCount)
            {
                switch (this.FreeType(position))
                {
                    case DOGroupModifierSetting.FreeTypes.Price:
                        result = I18N.FREE_MODIFIERS_PRICE_HEADER(this.FreePrice(position));
                        break;
                    case DOGroupModifierSetting.FreeTypes.Quantity:
                        result = I18N.FREE_MODIFIERS_QUANTITY_HEADER(this.FreeQuantity(position));
                        break;
                    default:
                        result = "";
                        break;
                }
            }
            return result;
        }
    }
}
