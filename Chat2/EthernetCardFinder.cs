using System;
using System.Collections;
using System.Net;
using Microsoft.Win32;

namespace Chat2 {

	// Simple class to track cards (order isn't important)
	public class EthernetCard {
		public string CardName;
		public IPAddress Address;
		public string ServiceName;
		public EthernetCard(string CardName, string service) {
			this.CardName = CardName;
			this.ServiceName = service;
		}
	}

	public class EthernetCardFinder {
		public EthernetCardFinder() {
		}

		/// <summary>
		/// Returns only cards that have a usable IPv4 address, each with Address set. Any failure
		/// while reading the NetworkCards key gives an empty list.
		/// </summary>
		public ArrayList GetEthernetCards() {
			ArrayList ilist = new ArrayList();
			ArrayList NetworkCards = new ArrayList();
			RegistryKey HKLM = null;

			try {
				HKLM = Registry.LocalMachine;

				// Read the available network cards from
				// NetworkCards registry key.
				RegistryKey networkCardsRegKey =
					HKLM.OpenSubKey
					(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\NetworkCards");

				// There will be one subkey for each network card.  
				// Retrieve the list of network cards.
				String[] networkCardKeys = networkCardsRegKey.GetSubKeyNames();

				// Browse each network card key 
				for (int n = 0; n < networkCardKeys.Length; ++n) {
					// Open a single network card key (subkey of NetworkCards)
					try {
						// A failure on any one card key ends the whole call with an empty list,
						// because ilist is still empty at this point.
						RegistryKey networkCardKey = networkCardsRegKey.OpenSubKey(networkCardKeys[n]);

						// Get the name and service name associated with this connection
						String cardName = (String)networkCardKey.GetValue("Description");
						String serviceName = (String)networkCardKey.GetValue("ServiceName");
						NetworkCards.Add(new EthernetCard(cardName, serviceName));
						networkCardKey.Close();
					} catch (Exception ex1) { return ilist; }
				} // loop through card keys
				networkCardsRegKey.Close();
			} catch (Exception ex2) { return ilist; }

			if (HKLM != null) {

				RegistryKey interfacesRegKey = null;
				try {
					// Now loop through the network cards again,
					// but query for the Interfaces key under Services.
					interfacesRegKey =
						   HKLM.OpenSubKey(@"SYSTEM\CurrentControlSet\Services");
				} catch (Exception ex3) { return ilist; }

				foreach (EthernetCard EN in NetworkCards) {

					try {
						// If the service key or Parameters\Tcpip is missing, or the address does
						// not parse, the exception skips just this card and the loop goes on.
						RegistryKey serviceRegKey = interfacesRegKey.OpenSubKey(EN.ServiceName);

						// Now we are under 
						// SYSTEM\CurrentControlSet\Services\<ServiceName>,
						// open the Parameters\Tcpip key
						RegistryKey paramsRegKey =
							serviceRegKey.OpenSubKey(@"Parameters\Tcpip");

						// Get IP Address, by default use static IP
						String ipAddress = GetIPAddress(paramsRegKey);
						paramsRegKey.Close();
						serviceRegKey.Close();
						if (ipAddress != null) {
							EN.Address = IPAddress.Parse(ipAddress);
							ilist.Add(EN);
						}

					} catch (Exception ex4) { }

				} // loop network cards
				if (interfacesRegKey != null) interfacesRegKey.Close();
			} // if HKLM is not null

			return ilist;
		}

		private String GetIPAddress(RegistryKey ip_key) {
			String IP = null;
			// First, try the IPAddress value
			foreach (String T in (String[])ip_key.GetValue("IPAddress", new String[0])) {
				if (T != "0.0.0.0") {
					IP = T;
					break;
				}
			}

			if (IP == null) {
				// Try the DhcpIPAddress client value
				String T2 = (String)ip_key.GetValue("DhcpIPAddress");
				if (T2 != "0.0.0.0") {
					IP = T2;
				}
			}
			return IP;
		}
	}
}
