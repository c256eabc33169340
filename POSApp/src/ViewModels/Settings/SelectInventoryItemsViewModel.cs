/*
 * Links inventory products to one menu option category by letting the user tick them in a product
 * list. On view load it fetches the category's current products into SelectedItem, with an
 * unfiltered copy in TempSelectedItem, and fetches the club's full catalogue into Products. Each
 * catalogue product is marked IsSelected when its ID appears in SelectedItem. Ticking or unticking
 * a product sends an add or delete request immediately, publishes refresh events and reloads the
 * selection. Search filters locally or queries the server depending on IsTabSelected. A 401
 * response logs the user out.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
	[Export(typeof(SelectInventoryItemsViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
	public class SelectInventoryItemsViewModel : ViewModelBase
	{
		private string searchText;

		private System.Collections.ObjectModel.ObservableCollection<InventoryProducts> products;

		private System.Collections.ObjectModel.ObservableCollection<InventoryProducts> selectedItem;

		/// <summary>
		/// Unfiltered copy of the category's products. Local search always filters from this copy,
		/// so narrowing SelectedItem never loses items.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<InventoryProducts> tempSelectedItem;

		private MenuOptionCategory modifierCategory;

		/// <summary>
		/// Set to true in the constructor. When true, OnSearch filters the category's own products
		/// locally; when false, it searches the server catalogue.
		/// </summary>
		private bool isTabSelected;

		private bool isBusy;

		[Import]
		public IRegionManager RegionManager { get; set; }

		[Import]
		public IServiceLocator ServiceLocator { get; set; }

		public string SearchText
		{
			get
			{
				return searchText;
			}
			set
			{
				searchText = value;
				RaisePropertyChanged("SearchText");
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<InventoryProducts> Products
		{
			get
			{
				return products;
			}
			set
			{
				products = value;
				RaisePropertyChanged("Products");
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<InventoryProducts> SelectedItem
		{
			get
			{
				return selectedItem;
			}
			set
			{
				selectedItem = value;
				RaisePropertyChanged("SelectedItem");
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<InventoryProducts> TempSelectedItem
		{
			get
			{
				return tempSelectedItem;
			}
			set
			{
				tempSelectedItem = value;
				RaisePropertyChanged("TempSelectedItem");
			}
		}

		public MenuOptionCategory ModifierCategory
		{
			get
			{
				return modifierCategory;
			}
			set
			{
				modifierCategory = value;
				RaisePropertyChanged("ModifierCategory");
			}
		}

		public bool IsTabSelected
		{
			get
			{
				return isTabSelected;
			}
			set
			{
				isTabSelected = value;
				RaisePropertyChanged("IsTabSelected");
			}
		}

		public bool IsBusy
		{
			get
			{
				return isBusy;
			}
			set
			{
				isBusy = value;
				RaisePropertyChanged("IsBusy");
			}
		}

		public ICommand ViewLoadedCommand { get; set; }

		public ICommand SaveSelectedItemsCommand { get; set; }

		public ICommand SearchCommand { get; set; }

		public ICommand ClearSearchCommand { get; set; }

		[Import]
		public IEventAggregator eventAggregator { get; set; }

		public SelectInventoryItemsViewModel(MenuOptionCategory modifierCategory, IEventAggregator EventAggregator)
		{
			// Assigned from the constructor argument; because the property also carries [Import],
			// MEF composition can replace it.
			eventAggregator = EventAggregator;
			IsTabSelected = true;
			ModifierCategory = modifierCategory;
			ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
			SaveSelectedItemsCommand = new DelegateCommand<object>(SaveSelectedItems);
			SearchCommand = new DelegateCommand(OnSearch);
			ClearSearchCommand = new DelegateCommand(OnClearSearch);
		}

		private void OnViewLoaded()
		{
			SearchText = string.Empty;
			// The two requests are not chained. LoadProducts marks products against whatever
			// SelectedItem holds when its own response arrives.
			LoadSelectedProducts();
			LoadProducts();
		}

		public void LoadSelectedProducts()
		{
			IsBusy = true;
			// Needs ModifierCategory to be set, because its Id selects which products are linked.
			POSDataAccess.GetSelectedProducts(ApplicationData.Instance.SelectedCourse.Club.ClubId, ModifierCategory.Id, delegate (IRestResponse xx)
			{
				if (xx.StatusCode == HttpStatusCode.Unauthorized)
				{
					LogoutonUnAuthorizedAccess();
					IsBusy = false;
				}
				else if (xx.StatusCode == HttpStatusCode.OK)
				{
					Application.Current.Dispatcher.BeginInvoke((Action)delegate
					{
						InventoryManagementResponseBody inventoryManagementResponseBody = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
						if (inventoryManagementResponseBody.Record != null)
						{
							// Both collections are built from the same product list, so they share
							// item objects while remaining separate collections.
							SelectedItem = new System.Collections.ObjectModel.ObservableCollection<InventoryProducts>(inventoryManagementResponseBody.Record.Products);
							TempSelectedItem = new System.Collections.ObjectModel.ObservableCollection<InventoryProducts>(inventoryManagementResponseBody.Record.Products);
						}
						IsBusy = false;
					});
				}
				else
				{
					// Any status other than 401 or 200 clears the busy flag and lets the base
					// class alert the user.
					IsBusy = false;
					HandleUnprocessableResponseErrorMessage(alertUser: true);
				}
			});
		}

		public void LoadProducts()
		{
			IsBusy = true;
			POSDataAccess.GetProducts(new
			{
				ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
			}, delegate (IRestResponse xx)
			{
				if (xx.StatusCode == HttpStatusCode.Unauthorized)
				{
					LogoutonUnAuthorizedAccess();
					IsBusy = false;
				}
				else if (xx.StatusCode == HttpStatusCode.OK)
				{
					Application.Current.Dispatcher.BeginInvoke((Action)delegate
					{
						InventoryManagementResponseBody inventoryManagementResponseBody = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
						if (inventoryManagementResponseBody.Record != null)
						{
							Products = new System.Collections.ObjectModel.ObservableCollection<InventoryProducts>(inventoryManagementResponseBody.Record.Products);
							foreach (InventoryProducts value in Products)
							{
								// While SelectedItem is null, every product is skipped and keeps
								// whatever IsSelected value it arrived with.
								if (SelectedItem == null)
								{
									continue;
								}
								InventoryProducts inventoryProducts = SelectedItem.Where((InventoryProducts x) => x.ID == value.ID).FirstOrDefault();
								if (inventoryProducts != null)
								{
									value.IsSelected = true;
									// The match requires equal IDs, so this applies only to a
									// catalogue product with ID 0 that is also in the selection.
									// That product becomes selected but not editable. IsEditable
									// is never set back to true here.
									if (inventoryProducts.ID == 0)
									{
										value.IsEditable = false;
									}
								}
								else
								{
									value.IsSelected = false;
								}
							}
						}
						IsBusy = false;
					});
				}
				else
				{
					IsBusy = false;
					HandleUnprocessableResponseErrorMessage(alertUser: true);
				}
			});
		}

		private void SaveSelectedItems(object obj)
		{
			// The product's IsSelected value at the moment the command runs decides whether its
			// link is added or deleted.
			InventoryProducts inventoryProducts = obj as InventoryProducts;
			if (inventoryProducts.IsSelected)
			{
				IsBusy = true;
				// The request identifies the link by club, product and category.
				POSDataAccess.SaveCommonInventoryModifier(new
				{
					ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
					ProductId = inventoryProducts.ID,
					MenuOptionCategoryId = ModifierCategory.Id
				}, delegate (IRestResponse xx)
				{
					if (xx.StatusCode == HttpStatusCode.Unauthorized)
					{
						LogoutonUnAuthorizedAccess();
					}
					else if (xx.StatusCode == HttpStatusCode.OK)
					{
						InventoryManagementResponseBody inventoryManagementResponseBody = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
						// SelectedItem is set from the reply and then replaced again by
						// LoadSelectedProducts below, which also refreshes TempSelectedItem.
						SelectedItem = new System.Collections.ObjectModel.ObservableCollection<InventoryProducts>(inventoryManagementResponseBody.Record.Products);
						AlertManager.ShowAlert("Added successfully");
						// Other views listening for these events refresh their menu item lists.
						eventAggregator.GetEvent<EventRefreshInventoryMenuItems>().Publish(true);
						eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
						LoadSelectedProducts();
					}
					// Runs for every response; a non-OK response other than 401 shows no alert.
					IsBusy = false;
				});
			}
			else
			{
				IsBusy = true;
				POSDataAccess.DeleteCommonInventoryModifier(new
				{
					ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
					ProductId = inventoryProducts.ID,
					MenuOptionCategoryId = ModifierCategory.Id
				}, delegate (IRestResponse xx)
				{
					if (xx.StatusCode == HttpStatusCode.Unauthorized)
					{
						LogoutonUnAuthorizedAccess();
					}
					else if (xx.StatusCode == HttpStatusCode.OK)
					{
						InventoryManagementResponseBody inventoryManagementResponseBody = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
						SelectedItem = new System.Collections.ObjectModel.ObservableCollection<InventoryProducts>(inventoryManagementResponseBody.Record.Products);
						AlertManager.ShowAlert("Deleted successfully");
						eventAggregator.GetEvent<EventRefreshInventoryMenuItems>().Publish(true);
						eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
						LoadSelectedProducts();
					}
					IsBusy = false;
				});
			}
		}

		private void OnSearch()
		{
			long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
			// Three cases apply. With IsTabSelected false and text such as "bolt", the server is
			// searched. With IsTabSelected true and "bolt", the list is filtered locally. Blank or
			// whitespace-only text reloads both lists from the server.
			if (!IsTabSelected && !string.IsNullOrWhiteSpace(SearchText))
			{
				IsBusy = true;
				POSDataAccess.GetSearchedProduct(clubId, SearchText, delegate (IRestResponse xx)
				{
					if (xx.StatusCode == HttpStatusCode.Unauthorized)
					{
						LogoutonUnAuthorizedAccess();
					}
					else if (xx.StatusCode == HttpStatusCode.OK)
					{
						Application.Current.Dispatcher.BeginInvoke((Action)delegate
						{
							InventoryManagementResponseBody inventoryManagementResponseBody = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
							if (inventoryManagementResponseBody.Record != null)
							{
								Products = new System.Collections.ObjectModel.ObservableCollection<InventoryProducts>(inventoryManagementResponseBody.Record.Products);
								// Marks search results against the current selection, using the
								// same rules as LoadProducts.
								foreach (InventoryProducts value in Products)
								{
									if (SelectedItem == null)
									{
										continue;
									}
									InventoryProducts inventoryProducts = SelectedItem.Where((InventoryProducts x) => x.ID == value.ID).FirstOrDefault();
									if (inventoryProducts != null)
									{
										value.IsSelected = true;
										if (inventoryProducts.ID == 0)
										{
											value.IsEditable = false;
										}
									}
									else
									{
										value.IsSelected = false;
									}
								}
							}
							IsBusy = false;
						});
					}
					else
					{
						HandleUnprocessableResponseErrorMessage(alertUser: true);
					}
				});
			}
			else if (IsTabSelected && !string.IsNullOrWhiteSpace(SearchText))
			{
				IsBusy = true;
				// Matching is case-insensitive through ToLower, and products with a null or empty
				// Name are excluded. For example, "Bolt" matches the search text "bo".
				List<InventoryProducts> list = (from s in TempSelectedItem
								where !string.IsNullOrEmpty(s.Name) && s.Name != null && s.Name.ToLower().Contains(SearchText.ToLower())
								select s).ToList();
				// A new collection replaces SelectedItem while TempSelectedItem stays complete for
				// the next search.
				SelectedItem = new System.Collections.ObjectModel.ObservableCollection<InventoryProducts>();
				foreach (InventoryProducts item in list)
				{
					SelectedItem.Add(item);
				}
				IsBusy = false;
			}
			else
			{
				LoadSelectedProducts();
				LoadProducts();
			}
		}

		private void OnClearSearch()
		{
			// Clearing the text then reloading both lists has the same effect as searching with
			// blank text.
			SearchText = "";
			LoadSelectedProducts();
			LoadProducts();
		}
	}
}
