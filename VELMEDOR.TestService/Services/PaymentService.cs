/*
 * Sale and Credit both run Process, which asks the merchant and terminal business rules whether
 * the operation is allowed, looks both up by code, stores a Transaction through
 * TransactionBusiness and answers with that transaction's response code. Each call builds its own
 * business and repository objects, so requests share no state here.
 */
using System;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types;
using DI.TestService.BusinessObjects.Types.DataModel;
using VELMEDOR.TestService.BusinessRules;
using VELMEDOR.TestService.DataAccess;

namespace VELMEDOR.TestService.Services
{
    /// <summary>
    /// Sales and credits: approved ("00") when both the merchant and the terminal allow it,
    /// refused ("05") otherwise; every request is recorded as a Transaction.
    /// </summary>
    public class PaymentService : IPaymentService
    {
        public MessageResponse Sale(MessageRequest request)
        {
            return Process(request, Transaction.TransactionType.Sale);
        }

        public MessageResponse Credit(MessageRequest request)
        {
            return Process(request, Transaction.TransactionType.Credit);
        }

        private MessageResponse Process(MessageRequest request, Transaction.TransactionType type)
        {
            DateTime requestDate = DateTime.Now;
            MerchantBusiness merchantBusiness = new MerchantBusiness(new MerchantRepository());
            TerminalBusiness terminalBusiness = new TerminalBusiness(new TerminalRepository());
            // The && stops early, so when the merchant refuses, the terminal rules are not
            // consulted; Sale and Credit ask different rule methods on each side.
            bool isApproved = (type == Transaction.TransactionType.Sale)
                ? merchantBusiness.CanProcessSale(request.MerchantCode) && terminalBusiness.CanProcessSale(request.TerminalCode)
                : merchantBusiness.CanProcessCredit(request.MerchantCode) && terminalBusiness.CanProcessCredit(request.TerminalCode);
            // The lookups run whatever the approval, so a refused request is still linked to any
            // merchant or terminal found.
            Merchant merchant = merchantBusiness.GetMerchantByCode(request.MerchantCode);
            Terminal terminal = terminalBusiness.GetTerminalByCode(request.TerminalCode);

            Transaction transaction = new Transaction();
            transaction.Type = type;
            transaction.ReferenceId = request.ReferenceID;
            transaction.CardNumber = request.CardNumber;
            transaction.CardHolder = request.CardHolder;
            transaction.Amount = request.Amount;
            transaction.RequestDate = requestDate;
            transaction.IsApproved = isApproved;
            transaction.ResponseCode = isApproved ? "00" : "05";
            // A merchant code that matches nothing leaves MerchantId and CustomerId at their
            // defaults, and the transaction is still saved.
            if (merchant != null)
            {
                transaction.MerchantId = merchant.Id;
                transaction.CustomerId = merchant.CustomerId;
            }
            if (terminal != null)
                transaction.TerminalId = terminal.Id;
            transaction.ResponseDate = DateTime.Now;
            // The transaction is saved before the response exists, so an exception from Insert
            // reaches the caller and no response is returned.
            new TransactionBusiness(new TransactionRepository()).Insert(transaction);

            MessageResponse response = new MessageResponse();
            // The response gets a fresh Guid; the request's ReferenceID is kept only on the stored
            // transaction.
            response.ReferenceID = Guid.NewGuid();
            response.ResultCode = transaction.ResponseCode;
            response.MerchantCode = request.MerchantCode;
            response.TerminalCode = request.TerminalCode;
            return response;
        }
    }
}
