/*
 * Manages License rows through short-lived database contexts: create, fetch by id, list the rows
 * not flagged deleted, and overwrite the fields of an existing row. It also requests a license as
 * JSON from the server named by the licenseServer app setting and logs any request or parse error.
 */
using FM;
using log4net;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Lorviren.Cloud.Web.Server.Managers
{
	public class LicenseManager
	{
		private static ILog Log = LogManager.GetLogger(typeof(LicenseManager));

		public static bool CheckServerLicense(string key)
		{
			try
			{
				// The key is appended to the URL path exactly as given.
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["licenseServer"] + "/rest.ashx/license/" + key);
				var response = (HttpWebResponse)request.GetResponse();

				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					string str = reader.ReadToEnd();
					License license = JsonConvert.DeserializeObject<License>(str);
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}

			return false;
		}

		public static License CreateLicense(License license)
		{
			using (LorvirenDb db = new LorvirenDb())
			{
				db.Licenses.Add(license);

				db.SaveChanges();

				return license;
			}
		}

		public static License GetLicense(int id)
		{
			using (LorvirenDb db = new LorvirenDb())
			{
				return db.Licenses.Find(id);
			}
		}

		public static List<License> GetLicenses()
		{
			using (LorvirenDb db = new LorvirenDb())
			{
				// Soft-deleted rows are filtered out here, but GetLicense still returns them by
				// id.
				return db.Licenses.Where(l => l.IsDeleted == false).ToList();
			}
		}

		public static License UpdateLicense(int id, License license)
		{
			using (LorvirenDb db = new LorvirenDb())
			{
				License oldLicense = db.Licenses.Find(id);
				var entity = db.Entry(oldLicense);
				// SetValues copies the incoming object's property values onto the tracked row; for
				// an unknown id Find returns null, and db.Entry throws. The caller's object, not
				// the tracked entity, is returned.
				entity.CurrentValues.SetValues(license);

				db.SaveChanges();

				return license;
			}
		}
	}
}
