/*
 * Lists, adds and deletes cards; posting an add's status by transaction ID returns a card list.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface ICreditCardService
	{
		Task<List<CreditCard>> GetCards();

		Task<AddCardDto> AddCard();

		Task<List<CreditCard>> PostAddCardStatus(string transactionID);

		Task<bool> DeleteCard(string id);

	}
}
