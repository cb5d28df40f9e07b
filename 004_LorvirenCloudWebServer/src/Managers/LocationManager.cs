using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using System;
using System.Linq;

namespace Lorviren.Cloud.Web.Server.Managers
{
	public class LocationManager
	{
		/// <summary>
		/// To prevent repeating locations for a device, always check if there is already an existing location (unlikely, but possible)
		/// </summary>
		/// <param name="location"></param>
		/// <returns><see cref="Location"/> from DB</returns>
		public static Location TrackLocation(Location location)
		{
			using (LorvirenDb db = new LorvirenDb())
			{
				// Rounding to 4 decimals (about 11 m of latitude) makes nearby readings compare
				// equal, e.g. 51.50734 becomes 51.5073.
				location.Latitude = Decimal.Round(location.Latitude, 4);
				location.Longitude = Decimal.Round(location.Longitude, 4);

				var last = db.Locations
					.Where(l=>l.DeviceId == location.DeviceId)
					.OrderByDescending(l=>l.CreatedOn)
					.FirstOrDefault();

				// Only the device's most recent location is compared, so returning to an earlier
				// spot adds a new row.
				if (last != null && last.Latitude == location.Latitude && last.Longitude == location.Longitude)
				{
					last.Hits += 1;
					location = last; //to escape db creation
				}
				else
				{
					db.Locations.Add(location);
				}
				// Saving first gives a new location its Id before the device is pointed at it.
				db.SaveChanges();

				// An unknown DeviceId leaves device null, and the next line throws after the
				// location is already saved.
				Device device = db.Devices.Find(location.DeviceId);
				device.LocationId = location.Id;
				db.SaveChanges();
			}

			return location;
		}
	}
}
