/*
 * End-to-end tests that call the payment and admin services over WCF. ServicesFixture is shared by
 * the whole test class: it prepares the database, opens both services through Program.Open,
 * creates BasicHttpBinding client channels to the same addresses, and closes the hosts when
 * disposed. Each test builds its rows with the RepositoryTests helpers and calls the services
 * through the channels. Send then checks the response and the one transaction row stored under the
 * request's reference id.
 */
using System;
using System.ServiceModel;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types;
using DI.TestService.BusinessObjects.Types.DataModel;
using DI.TestService.BusinessObjects.Types.Filters;
using VELMEDOR.TestService.DataAccess;
using VELMEDOR.TestService.Host;
using VELMEDOR.TestService.Services;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Both services opened as the host opens them, and a client channel to each.
    /// </summary>
    public class ServicesFixture : IDisposable
    {
        private readonly ServiceHost[] _hosts;
        public readonly IPaymentService Payment;
        public readonly IAdminCustomerService Admin;

        public ServicesFixture()
        {
            // The database is prepared before the hosts open, so the services start against it.
            Db.Use();
            _hosts = new[]
            {
                Program.Open(typeof(PaymentService), typeof(IPaymentService), "http://127.0.0.1:9401/PaymentService"),
                Program.Open(typeof(AdminCustomerService), typeof(IAdminCustomerService), "http://127.0.0.1:9401/AdminCustomerService")
            };
            // Client channels use the same binding and addresses as the hosts opened above.
            Payment = new ChannelFactory<IPaymentService>(new BasicHttpBinding(), "http://127.0.0.1:9401/PaymentService").CreateChannel();
            Admin = new ChannelFactory<IAdminCustomerService>(new BasicHttpBinding(), "http://127.0.0.1:9401/AdminCustomerService").CreateChannel();
        }

        public void Dispose()
        {
            foreach (ServiceHost host in _hosts)
                host.Close();
        }
    }

    public class ServiceTests : IClassFixture<ServicesFixture>
    {
        private readonly ServicesFixture _services;

        public ServiceTests(ServicesFixture services)
        {
            _services = services;
            // Runs again for each test, as the class fixture's setup runs only once per class.
            Db.Use();
        }

        private static MessageRequest Request(string merchantCode, string terminalCode)
        {
            MessageRequest request = new MessageRequest();
            // Send finds the stored transaction by this id, so each request needs its own value.
            request.ReferenceID = DateTime.Now.Ticks;
            request.MerchantCode = merchantCode;
            request.TerminalCode = terminalCode;
            request.CardNumber = "4111111111111111";
            request.CardHolder = "A. Holder";
            request.Amount = 25.50m;
            return request;
        }

        /// <summary>
        /// Sends the request and checks the response and the recorded transaction.
        /// </summary>
        private Transaction Send(Func<MessageRequest, MessageResponse> operation, MessageRequest request, string resultCode)
        {
            MessageResponse response = operation(request);

            // The response echoes both codes and has its own Guid ReferenceID, separate from the
            // request's numeric one.
            Assert.Equal(resultCode, response.ResultCode);
            Assert.Equal(request.MerchantCode, response.MerchantCode);
            Assert.Equal(request.TerminalCode, response.TerminalCode);
            Assert.NotEqual(Guid.Empty, response.ReferenceID);
            // Exactly one transaction must be stored for the request, whether it was approved or
            // refused.
            Transaction transaction = Assert.Single(new TransactionRepository().GetTransactionsListByReferenceId(request.ReferenceID));
            // The stored row counts as approved exactly when the result code is "00".
            Assert.Equal(resultCode == "00", transaction.IsApproved);
            Assert.Equal(resultCode, transaction.ResponseCode);
            Assert.Equal(request.Amount, transaction.Amount);
            Assert.Equal(request.CardHolder, transaction.CardHolder);
            // Both approvals and refusals must set a response date.
            Assert.NotNull(transaction.ResponseDate);
            return transaction;
        }

        [Fact]
        public void SaleAndCreditAreApprovedOnlyWhenMerchantAndTerminalAllowThem()
        {
            Merchant merchant = RepositoryTests.NewMerchant(RepositoryTests.NewCustomer().Id, true);
            Merchant refusing = RepositoryTests.NewMerchant(merchant.CustomerId, false);
            Terminal terminal = RepositoryTests.NewTerminal(merchant.Id, true);
            Terminal refusingTerminal = RepositoryTests.NewTerminal(merchant.Id, false);

            foreach (Transaction.TransactionType type in new[] { Transaction.TransactionType.Sale, Transaction.TransactionType.Credit })
            {
                // The cast gives the conditional expression a delegate type, which two method
                // groups alone cannot give it.
                Func<MessageRequest, MessageResponse> operation = (type == Transaction.TransactionType.Sale) ? (Func<MessageRequest, MessageResponse>)_services.Payment.Sale : _services.Payment.Credit;
                Transaction approved = Send(operation, Request(merchant.Code, terminal.Code), "00");
                Assert.Equal(type, approved.Type);
                Assert.Equal(merchant.Id, approved.MerchantId);
                Assert.Equal(merchant.CustomerId, approved.CustomerId);
                Assert.Equal(terminal.Id, approved.TerminalId);

                // A refusing merchant, a refusing terminal and an unknown merchant code each yield
                // "05" and still store a transaction.
                Send(operation, Request(refusing.Code, terminal.Code), "05");
                Send(operation, Request(merchant.Code, refusingTerminal.Code), "05");
                Transaction unknown = Send(operation, Request(Db.Unique("none"), terminal.Code), "05");
                // An unknown merchant leaves MerchantId null, while the terminal is still resolved
                // by its code.
                Assert.Null(unknown.MerchantId);
                Assert.Equal(terminal.Id, unknown.TerminalId);
            }
        }

        [Fact]
        public void CustomerAdminOverWcfLogsEveryCall()
        {
            string key = Db.Unique("KEY-"), user = Db.Unique("user-");
            IAdminCustomerService admin = _services.Admin;
            Customer customer = new Customer();
            customer.Name = Db.Unique("Wcf Customer ");
            customer.City = Db.Unique("City ");

            Assert.True(admin.InsertCustomer(key, user, customer));
            Customer loaded = admin.GetCustomerByName(key, user, customer.Name);
            Assert.Equal(customer.City, loaded.City);
            Assert.Equal(customer.Name, admin.GetCustomer(key, user, loaded.Id).Name);
            Assert.Contains(admin.GetCustomersList(key, user), c => c.Id == loaded.Id);
            CustomerFilter filter = new CustomerFilter();
            filter.City = customer.City;
            Assert.Equal(loaded.Id, Assert.Single(admin.GetCustomersListByFilter(key, user, filter)).Id);
            loaded.ContactName = "Bob";
            Assert.True(admin.UpdateCustomer(key, user, loaded));
            Assert.Equal("Bob", admin.GetCustomer(key, user, loaded.Id).ContactName);
            Assert.True(admin.DeleteCustomer(key, user, loaded.Id));
            Assert.Null(admin.GetCustomer(key, user, loaded.Id));

            // Nine admin calls are made above, and each must log a line with the key and a line
            // with the user; unique values keep the counts exact.
            Assert.Equal(9, Db.CountLogs("DI Control Key: " + key, 9));
            Assert.Equal(9, Db.CountLogs("User: " + user, 9));

            Customer first = RepositoryTests.NewCustomer(), second = RepositoryTests.NewCustomer();
            // This array delete runs on a local service instance rather than the channel, after
            // the counts are checked, and the channel confirms the row is gone.
            Assert.True(new AdminCustomerService().DeleteCustomer(key, user, new[] { first.Id, second.Id }));
            Assert.Null(admin.GetCustomerByName(key, user, second.Name));
        }
    }
}
