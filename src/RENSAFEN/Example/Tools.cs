/*
 * Example component for device queries: it reads a manifest metadata value by a fixed key, and it
 * shows the connection state, type and subtype in a popup.
 */
using UnityEngine;

using HeroCraftSDK.Extern.DataTypes;

namespace RENSAFEN.Example
{
	public class Tools : MonoBehaviour {
		
		/// <summary>
		/// Key passed to the metadata lookup; the popup shows whatever the SDK returns for it.
		/// </summary>
		private const string METADATA_MANIFEST_TEST = "ExampleMeta";
		
		public void GetManifestMetadata()
		{
			string meta = HeroCraftSDK.API.Device.GetManifestMetadata(METADATA_MANIFEST_TEST);
			HCSDKGUI.ShowPopUp("GetManifestMetadata return " + meta);
			
		}
		
		public void ConnectionInfo()
		{
			HeroCraftSDK.API.Device.ConnectionInfo data = HeroCraftSDK.API.Device.ConnectionInfoType();
			HCSDKGUI.ShowPopUp("ConnectionInfo: connected - " + data.connected + " type - "
			                   + data.type + " subtype - " + data.subtype);
		}
	}
}
