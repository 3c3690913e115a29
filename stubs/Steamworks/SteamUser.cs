// Stand-in for Steamworks.NET's SteamUser: the signed-in user's id and auth session tickets, issued and checked in this process (none without Steam).
using System;
using System.Collections.Generic;
using System.Text;

namespace Steamworks
{
	public static class SteamUser
	{
		/// <summary>
		/// One fixed id, whoever runs it.
		/// </summary>
		private static readonly CSteamID localUser = new CSteamID(76561197960265729UL);
		private static readonly Dictionary<uint, string> issuedTickets = new Dictionary<uint, string>();
		private static uint lastTicket;

		public static CSteamID GetSteamID()
		{
			return SteamAPI.Ready ? localUser : CSteamID.Nil;
		}

		/// <summary>
		/// Steam's ticket is opaque; this one joins the id, a counter and a random GUID, and only
		/// IsValidTicket here accepts it.
		/// </summary>
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0;
			if (!SteamAPI.Ready) {
				return HAuthTicket.Invalid;
			}
			lastTicket++;
			List<byte> ticket = new List<byte>(BitConverter.GetBytes(localUser.m_SteamID));
			ticket.AddRange(BitConverter.GetBytes(lastTicket));
			ticket.AddRange(Guid.NewGuid().ToByteArray());
			if (ticket.Count > cbMaxTicket || ticket.Count > pTicket.Length) {
				return HAuthTicket.Invalid;
			}
			ticket.CopyTo(pTicket);
			pcbTicket = (uint)ticket.Count;
			issuedTickets[lastTicket] = ToHex(ticket.ToArray());
			return new HAuthTicket(lastTicket);
		}

		public static void CancelAuthTicket(HAuthTicket hAuthTicket)
		{
			issuedTickets.Remove(hAuthTicket.m_HAuthTicket);
		}

		internal static bool IsValidTicket(string hexTicket, out CSteamID owner)
		{
			owner = CSteamID.Nil;
			if (string.IsNullOrEmpty(hexTicket) || !issuedTickets.ContainsValue(hexTicket.ToLowerInvariant())) {
				return false;
			}
			owner = localUser;
			return true;
		}

		private static string ToHex(byte[] bytes)
		{
			StringBuilder hex = new StringBuilder();
			foreach (byte b in bytes) {
				hex.AppendFormat("{0:x2}", b);
			}
			return hex.ToString();
		}
	}
}
