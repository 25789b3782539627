/*
 * Keeps one type ticket per signature derived from the ticket's raw name, so a newer ticket with
 * the same signature replaces the older. GetDefinition refreshes a ticket already used before
 * using it again, and returns null for unknown signatures.
 */
using MEFEditor.ExtensionPoints;
using System.Collections.Generic;

namespace MEFEditor.Globals.TypeSystem
{
	internal class TicketsManager
	{
		#region ctor
		Dictionary<string, TypeTicket> _tickets = new Dictionary<string, TypeTicket>();
		#endregion //ctor

		public void SetTicket(TypeTicket ticket)
		{
			var signature = GenericInfo.GetSignature(ticket.Rawname);
			_tickets[signature] = ticket;
		}
		public void RemoveTicket(string signature)
		{
			_tickets.Remove(signature);
		}
		public ITypeDefinition GetDefinition(string signature)
		{
			TypeTicket ticket;
			if (!_tickets.TryGetValue(signature, out ticket))
				return null;

			if (ticket.WasUsed)
				ticket.Refresh();
			return ticket.UseTicket();
		}
	}
}
