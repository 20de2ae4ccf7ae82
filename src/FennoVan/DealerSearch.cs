/*
 * Finds dealers near the vehicle through the Places text search, keeps those within the configured
 * radius by road distance from the Directions service or, failing that, by straight-line GPS
 * distance, and collects them in the static SearchResults list. Each hit's address is stripped of
 * a country name and split into lines, and hits that repeat an address or position are dropped.
 * GetDealerDetail then uses a result's Reference to add phone number and website, so it needs
 * FindDealers to have run first. GetDealerNames separately reconciles the saved dealer order in
 * settings with the current dealer count and packs it so that set entries come first. All state is
 * static and shared, including the scratch fields that each parsed result overwrites.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Xml;

namespace FennoVan
{
  public class DealerSearch
  { public static List<SearchResult> SearchResults  = new List<SearchResult>();
    /// <summary>
    /// Per-result scratch values in meters while being tested against SearchRadius, then converted
    /// to km or miles before being copied into a SearchResult.
    /// </summary>
    static double AirDistance;
    static double RoadDistance;
    // The device (here the host) may name a local stand-in for these web services in FENNOVAN_PLACES
    // (a base URL such as http://127.0.0.1:5091/); otherwise the URLs stay Google's.
    const string PlacesVariable = "FENNOVAN_PLACES";
    /// <summary>
    /// Evaluated once at type initialisation, so the environment variable must be set before the
    /// class is first used; LocalHTML returns null when it is unset, which selects the fallback
    /// URL.
    /// </summary>
    static readonly string SearchPlaceHTML = LocalHTML("place/") ?? "https://maps.googleapis.com/maps/api/place/";
    static readonly string SearchDirectionsHTML = LocalHTML("directions/") ?? "https://maps.googleapis.com/maps/api/directions/";
    const string SearchAnywhere = "search";
    const string SearchNearBy = "nearbysearch";
    const string SearchText = "textsearch";
    /// <summary>
    /// XPath prefixes with a trailing slash so callers append only the element name, e.g.
    /// "/PlaceSearchResponse/status".
    /// </summary>
    const string PlaceSearchResponse = "/PlaceSearchResponse/";
    const string PlaceDetailResponse = "/PlaceDetailsResponse/";
    const string DirectionsResponse = "/DirectionsResponse/";
    /// <summary>
    /// Overwritten by every response and every parsed result; they hold only the last values seen.
    /// </summary>
    static string Status = "";
    static string ID = "";
    static string Reference = "";
    static string Type = "";
    static string Name = "";
    static string Address = "";
    static string PhoneNo = "";
    static string Website = "";
    static string Latitude = "";
    static string Longitude = "";
    static double SearchLatitude;
    static double SearchLongitude;
    static int SearchRadius;
    /// <summary>
    /// Holds MaxDealers slots where zero marks an empty slot; after RemoveDealerOrderGaps the
    /// positive entries sit at the front and NofOrderedDealers counts them.
    /// </summary>
    public static int[] DealerOrder = new int[0];
    public static int MaxDealers;
    public static int NofOrderedDealers;
    public static string[] DealerNames = new string[0];
    
    //***************************************************************************
    static string LocalHTML(string Service)
    { string Places = Environment.GetEnvironmentVariable(PlacesVariable);
      if (string.IsNullOrWhiteSpace(Places))
      { return null;
      }
      // Trailing slashes are trimmed before exactly one is added, so "base/ " and "base" both give
      // "base/place/".
      return Places.Trim().TrimEnd('/') + "/" + Service;
    }
    
    //***************************************************************************
    public static async Task<bool> GetDealerNames()
    { try
      { int x;
        // A failed database read is only fatal when no names were loaded earlier; otherwise the
        // existing DealerNames are reused.
        if (!App.Database.GetDealers())
        { if (DealerNames.Length == 0)
          { EventLog.LogMessage("DealerSearch GetDealerNames - Unable to retrieve Dealer Names.", false);
            return false;
          }
        }
      
      // Retrieve dealer order from Settings, the size of the array has to match MaxDealers, if it doesn't then use  default order
        MaxDealers = DealerNames.Length - 1;
        // MaxDealers is one less than the number of names, so a saved order is accepted as is only
        // when its length equals that.
        if (MaxDealers == App.Settings.Data.DealerOrder.Length)
        { DealerOrder = App.Settings.Data.DealerOrder;
        }
        else
        { if (App.Settings.Data.DealerOrder.Length == 0)
          { App.Settings.Data.DealerOrder = new int[MaxDealers];
          }
          // Copies the overlapping prefix: a saved order of 3 with MaxDealers 5 keeps 3 entries
          // and leaves two zeros, while a saved order of 7 keeps the first 5; an empty saved order
          // is first replaced by MaxDealers zeros.
          if (MaxDealers > App.Settings.Data.DealerOrder.Length)
          { x = App.Settings.Data.DealerOrder.Length;
          }
          else
          { x = MaxDealers;
          }
          DealerOrder = new int[MaxDealers];
          Array.Copy(App.Settings.Data.DealerOrder, DealerOrder, x);
          // Settings now share the same array as DealerOrder, so the in-place packing done next is
          // also seen through settings.
          App.Settings.Data.DealerOrder = DealerOrder;
          App.Settings.IsUpdated = true;
        }

      // Check if there are gaps in dealer order and remove them       
        if (RemoveDealerOrderGaps())
        { App.Settings.Data.DealerOrder = DealerOrder;
          App.Settings.IsUpdated = true;
        }
        // Must follow gap removal because the count stops at the first empty slot.
        GetDealerOrderCount();
        return true;
      }
      catch (Exception Ex)
      { await Email.SendNotification("DealerSearch GetDealerNames", Ex, Helper.GetMethodTrace());
        return false;
      }
    }
    
    //**************************************************************************
    public static bool RemoveDealerOrderGaps()
    { bool Updated = false;
      // A single left-to-right pass fills each zero with the next positive entry after it, e.g.
      // [3,0,0,5,2] becomes [3,5,0,0,2] at i=1 and [3,5,2,0,0] at i=2; negative entries are never
      // moved.
      for (int i = 0; i < MaxDealers; i++)
      { if (DealerOrder[i] == 0)
        { for (int j = i+1; j < MaxDealers; j++)
          { if (DealerOrder[j] > 0)
            { DealerOrder[i] = DealerOrder[j];
              DealerOrder[j] = 0;
              Updated = true;
              break;
            }
          }
        }
      }
      return Updated;
    }    

    //**************************************************************************
    public static void GetDealerOrderCount()
    { NofOrderedDealers = 0;
      // Counts only the leading positive entries, e.g. [3,5,2,0,0] gives 3; anything after the
      // first zero or negative value is ignored.
      for (int i = 0; i < MaxDealers; i++)
      { if (DealerOrder[i] <= 0)
        { break;
        }
        NofOrderedDealers++;
      }
    }
    
    //**************************************************************************
    public static async Task<bool> FindDealers(string SearchName, bool FilterSearch)
    { return await FindDealers(new string[]{ SearchName }, FilterSearch);
    }
    
    //**************************************************************************
    public static async Task<bool> FindDealers(string[] SearchNames, bool FilterSearch)
    { try
      { SearchResults.Clear();
      
      // Calculate radius                                                         
        if (App.Vehicle.IsMetric)
        { SearchRadius = (int)(App.Settings.Data.DealerSearchRadius * 1000.0);  //Meters 
        }
        else
        { SearchRadius = (int)(App.Settings.Data.DealerSearchRadius * Const.MilesToMeters);  // 1 mile in meters
        }
        // The position is read once, so every name in this search is measured from the same point.
        SearchLatitude = App.GPS.Latitude;
        SearchLongitude = App.GPS.Longitude;  
 
        StringBuilder BuildHTML = new StringBuilder();
 
      //Build HTML for Searching Dealers  
        foreach (string SearchName in SearchNames)
        { if (SearchName != null && SearchName != "")
          { BuildHTML.Clear();
            BuildHTML.Append(SearchPlaceHTML);
            BuildHTML.Append(SearchText + "/");
            BuildHTML.Append("xml?");
            BuildHTML.Append("sensor=false");
            // A location and radius are sent only when both coordinates are nonzero; invariant
            // culture keeps a dot as the decimal separator.
            if (SearchLatitude != 0 && SearchLongitude != 0)
            { BuildHTML.Append("&location=" + SearchLatitude.ToString(CultureInfo.InvariantCulture) + "," + SearchLongitude.ToString(CultureInfo.InvariantCulture));
              BuildHTML.Append("&radius=" + SearchRadius.ToString());
            }
            BuildHTML.Append("&query=" + SearchName);
            // With filtering the query text gains " dealer", so "Acme" is sent as "Acme dealer".
            if (FilterSearch)
            { BuildHTML.Append(" dealer");
            }
            BuildHTML.Append("&key=YOUR_GOOGLE_API_KEY");
          
          //Get Results  
            XmlDocument XmlDoc = await Web.GetWebResults(BuildHTML, 30);
            // A failed request ends the whole search with false, leaving any results already added
            // for earlier names in SearchResults.
            if (XmlDoc == null)
            { return false;
            }
            Status = XmlDoc.SelectSingleNode(PlaceSearchResponse + "status").InnerText;
            // ZERO_RESULTS moves on to the next name; any other non-OK status aborts the search.
            if (Status != "OK")
            { if (Status == "ZERO_RESULTS")
              { continue;
              }
              return false;
            }
      
          // Get Dealers in from Result      
            XmlNodeList SearchNodes = XmlDoc.SelectNodes(PlaceSearchResponse + "result");
            foreach (XmlNode SearchNode in SearchNodes)
            {
              Name = SearchNode.SelectSingleNode("name").InnerText;
              if (!Name.ToLower().Contains(SearchName.ToLower()))
              { foreach (XmlNode TypeNode in SearchNode.SelectNodes("type"))
                { Type = TypeNode.InnerText;
                  if (FilterSearch)
                  { switch (App.FennoVanApp)
                    { case Apps.Trucks:
                        switch (Type)
                        { case "store":
                          case "car_dealer":
                          case "car_repair":
                            break;
                        }
                        break;
                                            
                      case Apps.Yachts:
                        switch (Type)
                        { case "store":
                          case "yacht_dealer":
                          case "yacht_repair":
                            break;
                        }
                        break;
                      
                      case Apps.Motorhomes:
                        switch (Type)
                        { case "store":
                          case "rv_dealer":
                          case "rv_repair":
                          case "motorhome_dealer":
                          case "motorhome_repair":
                            break;
                        }
                        break;
                    }
                  }
                }
              }
           
              Address = SearchNode.SelectSingleNode("formatted_address").InnerText;
              XmlNode LocationNode = SearchNode.SelectSingleNode("geometry/location");
              Latitude = LocationNode.SelectSingleNode("lat").InnerText;
              Longitude = LocationNode.SelectSingleNode("lng").InnerText;
              
            // Get Distance from your location to Dealer
              RoadDistance = 0;
              // GetDistance returns 0 for any failure, so up to five requests are made and the
              // loop stops at the first nonzero distance.
              for (int Retries = 5; Retries > 0 && RoadDistance == 0; Retries--)  //Give it a few retries because it seems to fail occassionally
              { RoadDistance = await GetDistance(Latitude, Longitude);
              }

            // Remove dealers not within range
              if (RoadDistance > 0)
              { if (RoadDistance > SearchRadius)
                { continue;
                }
                // The radius test is done in meters before converting, e.g. 8000 m passes a 10 km
                // radius and is stored as 8.0 km.
                if (App.Vehicle.IsMetric)
                { RoadDistance /= 1000.0;
                }
                else
                { RoadDistance *= Const.MetersToMiles;
                }
              }
              else  // If we couldn't get road distance use Air
              { AirDistance = App.GPS.GetDistance(double.Parse(Latitude, CultureInfo.InvariantCulture), double.Parse(Longitude, CultureInfo.InvariantCulture)) * 1000.0;  // Air Distance is in KMs
                // The GPS distance in km is multiplied to meters so it can be compared with
                // SearchRadius in the same unit as road distance.
                if (AirDistance > SearchRadius)
                { continue;
                }
                if (App.Vehicle.IsMetric)
                { AirDistance /= 1000.0;
                }
                else
                { AirDistance *= Const.MetersToMiles;
                }
              }
            
            // Create and Add the search result 
              Reference = SearchNode.SelectSingleNode("reference").InnerText;
              SearchResult v = new SearchResult();
              v.Reference = Reference;
              v.Name = Name;
              v.Address = FormatAddress(Address);
              v.Latitude = Latitude;
              v.Longitude = Longitude;
              v.AirDistance = AirDistance;
              v.RoadDistance = RoadDistance;
              // The first result for an address or position wins; later matches, including ones
              // from other search names, are dropped.
              if (!DuplicateSearchResult(v))
              { DealerSearch.SearchResults.Add(v);
              }
            }//End of Search Results
          }
        }//Next Search
        // Returns true even when no dealer was within range; callers check SearchResults for hits.
        return true;
      }
      catch (Exception)
      { return false;
      }
    }
    
    //**************************************************************************
    private static string FormatAddress(string Address)
    { Address = FormatCountry(Address, "United States");
      Address = FormatCountry(Address, "Canada");
      Address = FormatCountry(Address, "Mexico");
      Address = FormatCountry(Address, "Australia");
      Address = FormatCountry(Address, "New Zealand");
      return Address;
    }
    
    //**************************************************************************
    private static string FormatCountry(string Address, string Country)
    { Address = Address.Replace(", " + Country, "").Replace(" " + Country, "").Replace("," + Country, "").Replace(Country, "");
      int StartIndex = Address.IndexOf(",");
      // A comma at position 0 is left alone because there would be no text before it.
      if (StartIndex > 0)  // Remove line breaks
      { Address = Address.Substring(0, StartIndex).Trim() + "\r\n" + Address.Substring(StartIndex + 1).Trim();
      }
      return Address;
    }

    //**************************************************************************
    private static bool DuplicateSearchResult(SearchResult searchResult)
    { foreach (SearchResult Result in SearchResults)
      { if (Result.Address == searchResult.Address)
        { return true;
        }
        if (Result.Latitude == searchResult.Latitude && Result.Longitude == searchResult.Longitude)
        { return true;
        }
      }
      return false;
    }
    
    //**************************************************************************
    public static async Task<double> GetDistance(string Latitude, string Longitude)
    { StringBuilder BuildHTML = new StringBuilder();
            
    // Build HTML for Distance Search      
      BuildHTML.Append(SearchDirectionsHTML);
      BuildHTML.Append("xml?");
      // Metric units make each leg's distance/value a count of meters, which FindDealers compares
      // with SearchRadius.
      BuildHTML.Append("&units=metric");
      BuildHTML.Append("&sensor=false");
      BuildHTML.Append("&origin=" + App.GPS.LatLongString(-1));
      BuildHTML.Append("&destination=" + Latitude + "," + Longitude);
      
    // Get Results
      XmlDocument XmlDoc = await Web.GetWebResults(BuildHTML, 30);
      if (XmlDoc == null)
      { return 0;
      }
      Status = XmlDoc.SelectSingleNode(DirectionsResponse +"status").InnerText;
      if (Status != "OK")
      { return 0;
      }
      
    // Compile Total Distance      
      double Distance = 0;
      // Leg distances are summed over all routes in the response; legs without a distance value
      // add nothing, and 0 remains the failure signal.
      foreach (XmlNode LegNode in XmlDoc.SelectNodes(DirectionsResponse + "route/leg"))
      { XmlNode DistanceNode = LegNode.SelectSingleNode("distance/value");
        if (DistanceNode != null)
        { Distance = Distance + Convert.ToSingle(DistanceNode.InnerText);
        }
      }
      return Distance;
    }

    //**************************************************************************
    public class SearchResult
    { public double AirDistance;
      public double RoadDistance;
      public string Reference = "";
      public string Name = "";
      public string Address = "";
      public string PhoneNo = "";
      public string Website = "";
      public string Email = "";
      public string Latitude = "";
      public string Longitude = "";
    }
    
    //**************************************************************************
    public static async Task<bool> GetDealerDetail(SearchResult searchResult)
    { // Build HTML for Place Detail Search     
      // Requires the Reference set by FindDealers; on any false return searchResult is left
      // unchanged.
      StringBuilder BuildHTML = new StringBuilder();
      BuildHTML.Append(SearchPlaceHTML);
      BuildHTML.Append("details/");
      BuildHTML.Append("xml?");
      BuildHTML.Append("reference=" + searchResult.Reference);
      BuildHTML.Append("&sensor=false");
      BuildHTML.Append("&key=YOUR_GOOGLE_API_KEY");
            
    // Get Results
      XmlDocument XmlDoc = await Web.GetWebResults(BuildHTML, 30);
      if (XmlDoc == null)
      { return false;
      }
      Status = XmlDoc.SelectSingleNode(PlaceDetailResponse + "status").InnerText;
      if (Status != "OK")
      { return false;
      }
      XmlNode ResultNode = XmlDoc.SelectSingleNode(PlaceDetailResponse + "result");
      // A missing phone or website element yields an empty string rather than keeping an earlier
      // value.
      XmlNode PhoneNode = ResultNode.SelectSingleNode("formatted_phone_number");
      if (PhoneNode == null)
      { PhoneNo = "";
      }
      else
      { PhoneNo = PhoneNode.InnerText;
      }
      // The PhoneNode variable is reused here to read the website element.
      PhoneNode = ResultNode.SelectSingleNode("website");
      if (PhoneNode == null)
      { Website = "";
      }
      else
      { Website = PhoneNode.InnerText;
      }
      searchResult.PhoneNo = PhoneNo;
      searchResult.Website = Website;
      return true;
    }
  }//End of class
}//End of namespace
