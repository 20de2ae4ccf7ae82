using System.Net.NetworkInformation;

namespace FennoVan
{
	/// <summary>
	/// The phone's network state (App.Network): available while any network interface is up.
	/// Availability changes are followed through NetworkChange until Dispose.
	/// </summary>
	public class Network
	{
		private bool _IsAvailable;

		public Network()
		{
			_IsAvailable = NetworkInterface.GetIsNetworkAvailable();
			NetworkChange.NetworkAvailabilityChanged += NetworkAvailabilityChanged;
		}

		public bool IsAvailable { get { return _IsAvailable; } }

		private void NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
		{
			_IsAvailable = e.IsAvailable;
			EventLog.LogMessage("Network - Available=" + e.IsAvailable.ToString(), false);
		}

		public void Dispose()
		{
			NetworkChange.NetworkAvailabilityChanged -= NetworkAvailabilityChanged;
		}
	}
}
