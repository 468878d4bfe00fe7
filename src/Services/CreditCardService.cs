using System.Collections.Generic;
using System.Threading.Tasks;
using IxdaLix.Constants;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// The signed-in user's saved payment cards at the operator's payment API. A card is added
    /// through the payment terminal the API names, which returns to Variables.PaymentRedirectUrl.
    /// </summary>
    public class CreditCardService : BaseRestService, ICreditCardService
    {
        private const string baseUrl = "https://api.airportoperator.example/payment-api/v1.0";

        public async Task<List<CreditCard>> GetCards()
        {
            return await GetJsonAsync<List<CreditCard>>($"{baseUrl}/cards", null, true);
        }

        public async Task<AddCardDto> AddCard()
        {
            return await PostDataAsync<AddCardDto>($"{baseUrl}/cards", new
            {
                ReturnUrl = Variables.PaymentRedirectUrl,
                Language = LanguageHelper.CurrentLanguage()
            }, null, true);
        }

        public async Task<List<CreditCard>> PostAddCardStatus(string transactionID)
        {
            return await PostDataAsync<List<CreditCard>>($"{baseUrl}/cards/status", new { TransactionId = transactionID }, null, true);
        }

        public async Task<bool> DeleteCard(string id)
        {
            return await DeleteAsync($"{baseUrl}/cards/{id}", null, true);
        }
    }
}
