/*
 * Fetches menu changes for the current order's process and outlet or region, then merges the
 * returned categories, items, modifier groups and modifiers into the engine's lists by id. An
 * entity whose state is not "ACTIVE" is removed. Otherwise the matching Update method creates or
 * refreshes it, and removes it again if any field fails to parse. After the merge, gift positions
 * are rebuilt from the shown Present cards, the engine is saved to the cache, categories are
 * sorted and unloaded category images are queued for loading. The highest entity version seen is
 * kept in SavedVersion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.UtilsFolder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using BackendLibrary.Backend.EngineFolder;

namespace TorriDor.Modules.DigitalOrdering.Tasks
{
	public class UpdateMenuTask
	{
		public string GenerateRequest()
		{
			var request = new JsonObject();
			request.Add("clientId", Engine.Instance.Model.ClientId);
			request.Add("version", LpBackend.Instance.DOEngine.MenuVersion);
			request.Add("processId", LpBackend.Instance.DOEngine.CurrentOrder.ProcessId);

			// Delivery sends regionId; every other process type sends outletId.
			if (LpBackend.Instance.DOEngine.CurrentOrder.Process.Type == DOProcess.Types.Delivery)
			{
				request.Add("regionId", LpBackend.Instance.DOEngine.CurrentOrder.SelectedRegionId);
			}
			else
			{
				request.Add("outletId", LpBackend.Instance.DOEngine.CurrentOrder.OutletId);
			}

			return request.ToString();
		}

		public async Task<bool> Execute()
		{
			try
			{
				LpLogger.LOG_I("DO UpdateMenuTask started");
				string s = await DOServerRequester.SendPostRequest(GenerateRequest(), "menu");
				if (s == null)
				{
					LpLogger.LOG_W("Cannot update DO menu");
					return false;
				}
				DOEngine engine = LpBackend.Instance.DOEngine;
				JObject json = JObject.Parse(s);

				engine.MenuTitle = (string)(json["title"]);

				// giftsCategoryId is optional. If it is missing or not a number, the parse throws
				// and PresentsCategoryId keeps its previous value.
				try
				{
					engine.PresentsCategoryId = int.Parse((string)(json["giftsCategoryId"]));
				}
				catch
				{
				}

				// All four arrays are required. If one is missing, "as JArray" gives null and the
				// loop throws into the outer catch, but the entities merged before that point stay
				// in the engine.
				foreach (JToken categoryRoot in (json["categories"] as JArray))
				{
					ParseDOEntity<DOCategory>(categoryRoot, engine.Categories);
				}
				foreach (JToken positionRoot in (json["items"] as JArray))
				{
					ParseDOEntity<DOPosition>(positionRoot, engine.MenuPositions);
				}
				foreach (JToken modifiersGroup in (json["modifiersGroups"] as JArray))
				{
					ParseDOEntity<DOGroupModifier>(modifiersGroup, engine.GroupModifiers);
				}
				foreach (JToken modifier in (json["modifiers"] as JArray))
				{
					ParseDOEntity<DOModifier>(modifier, engine.Modifiers);
				}

				// This check runs after the merge, so the engine lists are already changed even
				// when the method returns false.
				if (engine.Categories.Count <= 0 || engine.MenuPositions.Count <= 0)
				{
					LpLogger.LOG_W("Cannot update DO menu because of empty categories or menu positions");
					return false;
				}

				// Gift positions are not stored from the server. They are dropped and rebuilt from
				// the currently shown Present cards that have at least one linked item.
				engine.MenuPositions.RemoveAll(obj => obj is DOGiftPosition);

				foreach (var card in BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.ShownCards)
				{
					if (card is Present && ( card as Present ).DigitalOrderingLinkedItems != null && ( card as Present ).DigitalOrderingLinkedItems.Count > 0)
					{
						engine.MenuPositions.Add(new DOGiftPosition(card as Present));
					}
				}

				DOCache.SaveMenu();

				engine.Categories.Sort(DOEngine.PriorityComparatorCategories);

				// Only category images that are not yet loaded are queued.
				Engine.ScheduleHighPriorityLoadLpImages(engine.Categories.Where(category => !category.Image.IsLoaded()).Select(category => category.Image).ToList());
			}
			catch (Exception e)
			{
				LpLogger.LOG_W("Cannot update DO menu because of an exception", e);
				return false;
			}
			return true;
		}
		/// <summary>
		/// A missing or non-numeric id or version throws out of this method and ends the whole
		/// update through Execute's catch. SavedVersion is raised for deleted entities too. The
		/// Update method is chosen by exact type, so T must be one of the four listed types.
		/// </summary>
		private void ParseDOEntity<T>( JToken entityRoot, List<T> entities ) where T : BaseDOEntity
		{
			var id = int.Parse((string)entityRoot["id"]);
			var version = long.Parse((string)( entityRoot["version"] ));
			var state = ParseState((string)entityRoot["state"]);
			LpBackend.Instance.DOEngine.SavedVersion = Math.Max(LpBackend.Instance.DOEngine.SavedVersion, version);

			// Deleting an id that is not in the list does nothing.
			if (state == DOEntityState.Deleted)
			{
				var entityToDel = entities.FirstOrDefault(obj => obj.Id == id);
				if (entityToDel != null)
				{
					entities.Remove(entityToDel);
					if (typeof(T) == typeof(DOCategory))
					{
						ImagesCache.DeleteImage(( entityToDel as DOCategory ).Image);
					}
					if (typeof(T) == typeof(DOMenuPosition))
					{
						ImagesCache.DeleteImage(( entityToDel as DOMenuPosition ).Image);
					}
				}
				return;
			}
			if (typeof(T) == typeof(DOCategory))
			{
				UpdateDOCategory(id, version, state, entityRoot);
			}
			if (typeof(T) == typeof(DOPosition))
			{
				UpdateDOMenuPosition(id, version, state, entityRoot);
			}
			if (typeof(T) == typeof(DOGroupModifier))
			{
				UpdateDOGroupModifier(id, version, state, entityRoot);
			}
			if (typeof(T) == typeof(DOModifier))
			{
				UpdateDOModifier(id, version, state, entityRoot);
			}
		}
		/// <summary>
		/// Finds the position by id or creates a new DOMenuPosition. If any field fails to parse,
		/// the position is removed from the list, even if it existed before this update.
		/// </summary>
		private void UpdateDOMenuPosition( int id, long version, DOEntityState state, JToken entityRoot )
		{
			var positions = LpBackend.Instance.DOEngine.MenuPositions;
			DOPosition position = positions.FirstOrDefault(arg => arg.Id == id);

			if (position == null)
			{
				position = new DOMenuPosition
				{
					Id = id,
					State = state,
				};
				positions.Add(position);
			}

			try
			{
				position.Title = (string)entityRoot["title"];
				position.Priority = long.Parse((string)entityRoot["priority"]);
				position.Description = (string)entityRoot["description"];

				if (!String.IsNullOrWhiteSpace(position.Description))
				{
					// Every "\n" in the description becomes "<br/>".
					position.Description = position.Description.Replace("\n", "<br/>");
				}
				position.CategoryId = int.Parse((string)entityRoot["categoryId"]);
				// InvariantCulture makes "12.50" parse with a period separator whatever the device
				// locale.
				position.Price = decimal.Parse((string)entityRoot["price"], CultureInfo.InvariantCulture);

				if (entityRoot["tax"] != null)
				{
					position.Tax = decimal.Parse((string)entityRoot["tax"], CultureInfo.InvariantCulture);
				}

				if (entityRoot["giftOnly"] != null)
				{
					// giftOnly is only written when present; if it is absent, the previous value
					// stays.
					position.IsGiftOnly = entityRoot["giftOnly"] != null ? Convert.ToBoolean((string)entityRoot["giftOnly"]) : false;
				}

				// The settings list is replaced on each update, so a group dropped by the server
				// disappears from the position.
				position.GroupModifiersSettings = new List<DOGroupModifierSetting>();

				if (entityRoot["modifiersGroups"] != null)
				{
					foreach (JToken groupModifierJson in (entityRoot["modifiersGroups"] as JArray))
					{
						DOGroupModifierSetting setting = new DOGroupModifierSetting();
						
						setting.Id = int.Parse((string)groupModifierJson["id"]);
						setting.Priority = long.Parse((string)groupModifierJson["priority"]);
						setting.FreeType = DOGroupModifierSetting.FreeTypes.None;


						// freePrice takes precedence. For example, freePrice "0" with freeQuantity
						// "2" gives the Quantity type with 2, and neither being positive gives
						// None.
						if ( groupModifierJson["freePrice"] != null && decimal.Parse((string)groupModifierJson["freePrice"], System.Globalization.CultureInfo.InvariantCulture)>0)
						{
							setting.FreeType = DOGroupModifierSetting.FreeTypes.Price;
							setting.FreePrice = decimal.Parse((string)groupModifierJson["freePrice"], System.Globalization.CultureInfo.InvariantCulture);
						}
						else if (groupModifierJson["freeQuantity"] != null && int.Parse((string)groupModifierJson["freeQuantity"])>0)
						{
							setting.FreeType = DOGroupModifierSetting.FreeTypes.Quantity;
							setting.FreeQuantity = int.Parse((string)groupModifierJson["freeQuantity"]);
						}
						
						if (groupModifierJson ["collapsible"] != null) 
						{
							// "true" maps to Expanded and "false" maps to Collapsed. Without the
							// key, the setting is Default.
							setting.CollapsibleType = Convert.ToBoolean((string)groupModifierJson ["collapsible"]) ? DOGroupModifierSetting.Collapsible.Expanded : DOGroupModifierSetting.Collapsible.Collapsed;
						}
						else 
						{
							setting.CollapsibleType = DOGroupModifierSetting.Collapsible.Default;
						}
						
						position.GroupModifiersSettings.Add(setting);
					}
				}

				// A new image is created only when there is none or the URL changed, so a new
				// version with the same URL keeps the existing image object.
				if (position.Image == null || ( position.Image != null && position.Image.ImageUrl != (string)entityRoot["imageUrl"] )
					)
				{
					position.Image = LPImage.CreateDOMenuPositionImage(id, version, (string)entityRoot["imageUrl"]);
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_W("UpdateDOMenuPosition error for " + id, e);
				positions.Remove(position);
			}
		}
		private void UpdateDOGroupModifier( int id, long version, DOEntityState state, JToken entityRoot )
		{
			var groupModifiers = LpBackend.Instance.DOEngine.GroupModifiers;
			DOGroupModifier groupModifier = groupModifiers.FirstOrDefault(arg => arg.Id == id);

			if (groupModifier == null)
			{
				groupModifier = new DOGroupModifier
				{
					Id = id,
					State = state,
				};
				groupModifiers.Add(groupModifier);
			}

			try
			{
				groupModifier.Title = (string)entityRoot["title"];

				groupModifier.MinModifiersCount = entityRoot["min"] != null ? int.Parse((string)entityRoot["min"]) : 0;
				// Without limits, a group allows from 0 up to int.MaxValue modifiers.
				groupModifier.MaxModifiersCount = entityRoot ["max"] != null ? int.Parse((string)entityRoot ["max"]) : int.MaxValue;

				// modifiersIds is required; if it is missing, this throws and the group is
				// removed.
				groupModifier.ModifierIds = entityRoot["modifiersIds"].Values<int>().ToList();

				// Setting default modifier IDs
				if (entityRoot["defaultModifierIds"] != null)
				{
					// If defaultModifierIds is absent, the previous list stays.
					groupModifier.DefaultModifierIds = entityRoot["defaultModifierIds"].Values<int>().ToList();
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_W("UpdateDOGroupModifier error for " + id, e);
				groupModifiers.Remove(groupModifier);
			}
		}
		private void UpdateDOModifier( int id, long version, DOEntityState state, JToken entityRoot )
		{
			var modifiers = LpBackend.Instance.DOEngine.Modifiers;
			DOModifier modifier = modifiers.FirstOrDefault(arg => arg.Id == id);

			if (modifier == null)
			{
				modifier = new DOModifier
				{
					Id = id,
					State = state,
				};
				modifiers.Add(modifier);
			}

			try
			{
				modifier.Title = (string)entityRoot["title"];
				modifier.Price = decimal.Parse((string)entityRoot["price"], CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				LpLogger.LOG_W("UpdateDOModifier error for " + id, e);
				modifiers.Remove(modifier);
			}
		}
		private void UpdateDOCategory( int id, long version, DOEntityState state, JToken entityRoot )
		{
			var categories = LpBackend.Instance.DOEngine.Categories;
			DOCategory category = categories.FirstOrDefault(arg => arg.Id == id);

			if (category == null)
			{
				category = new DOCategory
				{
					Id = id,
					State = state,
				};
				categories.Add(category);
			}

			try
			{
				// Of the four update methods, only categories store the entity version.
				category.Version = version;
				category.Priority = int.Parse((string)entityRoot["priority"]);
				category.Title = (string)entityRoot["title"];
				category.Description = (string)entityRoot["description"];
				// A missing parentCategoryId is stored as 0.
				category.ParentCategoryId = ( entityRoot["parentCategoryId"] == null ) ? 0 : int.Parse((string)entityRoot["parentCategoryId"]);

				if (category.Image == null || ( category.Image != null && category.Image.ImageUrl != (string)entityRoot["imageUrl"] )
					)
				{
					category.Image = LPImage.CreateMenuCategoryImage(id, version, (string)entityRoot["imageUrl"]);
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_W("UpdateDOCategory error for " + id, e);
				categories.Remove(category);
			}
		}
		/// <summary>
		/// The match is exact and case-sensitive: "active", an empty string or null all map to
		/// Deleted.
		/// </summary>
		private DOEntityState ParseState( string state )
		{
			switch (state)
			{
				case "ACTIVE":
					return DOEntityState.Active;
				default:
					return DOEntityState.Deleted;
			}
		}
	}
}
