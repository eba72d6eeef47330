/*
 * Integration tests that run the business classes and repositories against a live database
 * prepared by Db.Use, which the constructor calls before every test. The static helpers insert
 * customers, merchants and terminals with Db.Unique names and codes so each test only sees its own
 * rows; ServiceTests reuses them. The tests cover insert, read, update and delete, row-version
 * conflicts, filtering with paging, the text of database errors raised as SqlException, sale and
 * credit permissions, transaction lists filtered by type and time, and the log manager writing to
 * its database or falling back to standard error.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using DI.Global.DataAccess;
using DI.TestService.BusinessObjects.Types.DataModel;
using DI.TestService.BusinessObjects.Types.Filters;
using VELMEDOR.TestService.BusinessRules;
using VELMEDOR.TestService.DataAccess;
using VELMEDOR.TestService.Global.Managers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Through the business classes over the real repositories, the SQL Server stand-in and
    /// PostgreSQL.
    /// </summary>
    public class RepositoryTests
    {
        public RepositoryTests()
        {
            // xUnit creates a new instance for each test, so this setup runs before every test.
            Db.Use();
        }

        /// <summary>
        /// Inserts a Medium customer in country TR; a successful Insert fills in the generated Id
        /// that callers pass on as a foreign key.
        /// </summary>
        public static Customer NewCustomer(string city = "Ankara")
        {
            Customer customer = new Customer();
            customer.Name = Db.Unique("Customer ");
            customer.City = city;
            customer.CountryCode = "TR";
            customer.Size = Customer.CustomerSize.Medium;
            Assert.True(new CustomerRepository().Insert(customer));
            return customer;
        }

        public static Merchant NewMerchant(long customerId, bool? canProcess)
        {
            Merchant merchant = new Merchant();
            merchant.Name = Db.Unique("Merchant ");
            merchant.Code = Db.Unique("M");
            merchant.Type = Merchant.MerchantType.Internal;
            // The chained assignment gives both permissions the same value; null leaves them
            // unset, which the permission tests expect to count as refused.
            merchant.CanProcessSale = merchant.CanProcessCredit = canProcess;
            merchant.CustomerId = customerId;
            Assert.True(new MerchantRepository().Insert(merchant));
            return merchant;
        }

        public static Terminal NewTerminal(long merchantId, bool? canProcess)
        {
            Terminal terminal = new Terminal();
            terminal.Code = Db.Unique("T");
            terminal.CanProcessSale = terminal.CanProcessCredit = canProcess;
            terminal.MerchantId = merchantId;
            Assert.True(new TerminalRepository().Insert(terminal));
            return terminal;
        }

        [Fact]
        public void CountriesList()
        {
            // Relies on the country table already holding a TR row.
            Country[] countries = new CountryBusiness(new CountryRepository()).GetCountriesList();

            Assert.Contains(countries, c => c.Code == "TR" && c.Name == "Turkey");
        }

        [Fact]
        public void CustomerInsertGetUpdateDelete()
        {
            CustomerBusiness business = new CustomerBusiness(new CustomerRepository());
            Customer customer = new Customer();
            customer.Name = Db.Unique("Customer ");
            // City is left unset so the loaded row can be checked for a null City.
            customer.Size = Customer.CustomerSize.Large;

            // Insert writes the generated Id and the new RowVersion back into the passed object.
            Assert.True(business.Insert(customer));
            Assert.True(customer.Id > 0);
            Assert.NotNull(customer.RowVersion);

            // A merchant is added before loading so GetCustomer can be checked to fill in
            // Merchants.
            Merchant merchant = NewMerchant(customer.Id, true);
            Customer loaded = business.GetCustomer(customer.Id);
            Assert.Equal(customer.Name, loaded.Name);
            Assert.Equal(Customer.CustomerSize.Large, loaded.Size);
            Assert.Null(loaded.City);
            Assert.Equal(merchant.Code, Assert.Single(loaded.Merchants).Code);
            Assert.Equal(customer.Id, business.GetCustomerByName(customer.Name).Id);
            Assert.Contains(business.GetCustomersList(), c => c.Id == customer.Id);

            // Keeps the current row version; a successful update must replace it.
            byte[] oldRowVersion = loaded.RowVersion;
            loaded.City = "Izmir";
            Assert.True(business.Update(loaded));
            Assert.NotEqual(oldRowVersion, loaded.RowVersion);
            Assert.Equal("Izmir", business.GetCustomerByName(customer.Name).City);

            // Putting the stale version back makes the next update conflict, and the innermost
            // exception carries the conflict message.
            loaded.RowVersion = oldRowVersion;
            Exception conflict = Assert.ThrowsAny<Exception>(() => business.Update(loaded));
            Assert.Equal("Concurrency Violation Encountered", conflict.GetBaseException().Message);

            // Three fresh customers: one for deleting by id and two for deleting by array.
            Customer single = NewCustomer(), first = NewCustomer(), second = NewCustomer();
            Assert.True(business.Delete(single.Id));
            Assert.True(business.Delete(new[] { first.Id, second.Id }));
            Assert.Null(business.GetCustomer(single.Id));
            Assert.DoesNotContain(business.GetCustomersList(), c => c.Id == first.Id || c.Id == second.Id);
            // Deleting a row that is already gone returns false instead of throwing.
            Assert.False(business.Delete(single.Id));
        }

        [Fact]
        public void CustomersListByFilterCountsBeforePaging()
        {
            CustomerBusiness business = new CustomerBusiness(new CustomerRepository());
            // A unique city isolates these three customers from every other row in the table.
            string city = Db.Unique("City ");
            Customer[] customers = { NewCustomer(city), NewCustomer(city), NewCustomer(city) };
            // Only the third customer becomes Small; the other two keep Medium from NewCustomer.
            customers[2].Size = Customer.CustomerSize.Small;
            Assert.True(business.Update(customers[2]));
            int totalRows;

            CustomerFilter filter = new CustomerFilter();
            filter.City = city;
            // With three matches and two rows per page, page 0 holds two rows and page 1 holds
            // only the third customer, while totalRows counts all 3 before paging.
            filter.PageSize = 2;
            filter.PageIndex = 1;
            // The same filter is used twice: a repeated call must still return the row and set
            // totalRows, not only return the rows.
            for (int call = 0; call < 2; call++)
            {
                Assert.Equal(customers[2].Id, Assert.Single(business.GetCustomersListByFilter(filter, out totalRows)).Id);
                Assert.Equal(3, totalRows);
            }

            filter = new CustomerFilter();
            filter.City = city;
            filter.CountryCode = "TR";
            filter.Type = Customer.CustomerSize.Small;
            // Criteria combine: city, country and size must all match, and only the third customer
            // is Small, so one row and a count of 1.
            Assert.Equal(customers[2].Id, Assert.Single(business.GetCustomersListByFilter(filter, out totalRows)).Id);
            Assert.Equal(1, totalRows);

            filter = new CustomerFilter();
            filter.Name = customers[0].Name;
            Assert.Equal(customers[0].Id, Assert.Single(business.GetCustomersListByFilter(filter, out totalRows)).Id);

            // Adding country US to the name match excludes the TR customer, giving no rows and a
            // count of 0.
            filter.CountryCode = "US";
            Assert.Empty(business.GetCustomersListByFilter(filter, out totalRows));
            Assert.Equal(0, totalRows);
        }

        [Fact]
        public void FailingProceduresThrowSqlExceptionWithPostgreSqlsMessage()
        {
            // A missing procedure still surfaces as SqlException, with PostgreSQL's message text.
            SqlException missing = Assert.Throws<SqlException>(() => SqlHelper.ExecuteNonQueryStoredProcedure(new SqlConnection(Db.ConnectionString("TestServiceDB")), "NoSuchProcedure", null));
            Assert.Contains("function NoSuchProcedure() does not exist", missing.Message);

            // The same field values are inserted again with Id and RowVersion cleared, so the
            // unique constraint rejects the row.
            Customer customer = NewCustomer();
            customer.Id = 0;
            customer.RowVersion = null;
            Exception duplicate = Assert.ThrowsAny<Exception>(() => new CustomerRepository().Insert(customer));
            // The repository may wrap the error, but the innermost exception stays a SqlException.
            Assert.IsType<SqlException>(duplicate.GetBaseException());
            Assert.Contains("duplicate key value violates unique constraint", duplicate.GetBaseException().Message);
        }

        [Fact]
        public void MerchantLookupsAndPermissions()
        {
            Customer owner = NewCustomer();
            // One merchant each with permissions true, false and unset.
            Merchant allowed = NewMerchant(owner.Id, true), refused = NewMerchant(owner.Id, false), unset = NewMerchant(owner.Id, null);
            MerchantBusiness business = new MerchantBusiness(new MerchantRepository());

            Merchant loaded = business.GetMerchant(allowed.Id);
            Assert.Equal(allowed.Code, loaded.Code);
            Assert.Equal(Merchant.MerchantType.Internal, loaded.Type);
            Assert.Equal(owner.Id, loaded.CustomerId);
            Assert.Equal(refused.Id, business.GetMerchantByCode(refused.Code).Id);
            Assert.Null(business.GetMerchantByCode(Db.Unique("none")));

            Assert.True(business.CanProcessSale(allowed.Code));
            Assert.True(business.CanProcessCredit(allowed.Code));
            // A refused merchant, an unset one and a code that matches no row all yield false; an
            // unknown code does not throw.
            foreach (string code in new[] { refused.Code, unset.Code, Db.Unique("none") })
            {
                Assert.False(business.CanProcessSale(code));
                Assert.False(business.CanProcessCredit(code));
            }
        }

        [Fact]
        public void TerminalLookupsAndPermissions()
        {
            Merchant merchant = NewMerchant(NewCustomer().Id, true);
            Terminal allowed = NewTerminal(merchant.Id, true), refused = NewTerminal(merchant.Id, false), unset = NewTerminal(merchant.Id, null);
            TerminalBusiness business = new TerminalBusiness(new TerminalRepository());

            Assert.Equal(merchant.Id, business.GetTerminalByCode(allowed.Code).MerchantId);
            Assert.Null(business.GetTerminalByCode(Db.Unique("none")));

            Assert.True(business.CanProcessSale(allowed.Code));
            Assert.True(business.CanProcessCredit(allowed.Code));
            // Terminals follow the same rule: only an explicit true allows a sale or credit.
            foreach (string code in new[] { refused.Code, unset.Code, Db.Unique("none") })
            {
                Assert.False(business.CanProcessSale(code));
                Assert.False(business.CanProcessCredit(code));
            }
        }

        /// <summary>
        /// ReferenceId comes from the clock, and the response code follows approval: "00" when
        /// approved, "05" when not.
        /// </summary>
        private static Transaction NewTransaction(Merchant merchant, Transaction.TransactionType type, bool isApproved, DateTime requestDate)
        {
            Transaction transaction = new Transaction();
            transaction.Type = type;
            transaction.ReferenceId = DateTime.Now.Ticks;
            transaction.CardNumber = "4111111111111111";
            transaction.Amount = 10.10m;
            transaction.RequestDate = requestDate;
            transaction.IsApproved = isApproved;
            transaction.ResponseCode = isApproved ? "00" : "05";
            transaction.MerchantId = merchant.Id;
            transaction.CustomerId = merchant.CustomerId;
            return transaction;
        }

        [Fact]
        public void TransactionsInsertUpdateGetAndLists()
        {
            Merchant merchant = NewMerchant(NewCustomer().Id, true);
            TransactionBusiness business = new TransactionBusiness(new TransactionRepository());
            // A fixed time lets the time-range filters below be checked exactly.
            DateTime day = new DateTime(2026, 3, 1, 12, 0, 0);
            Transaction sale = NewTransaction(merchant, Transaction.TransactionType.Sale, true, day);
            Transaction credit = NewTransaction(merchant, Transaction.TransactionType.Credit, true, day.AddDays(1));
            Transaction refused = NewTransaction(merchant, Transaction.TransactionType.Sale, false, day);
            Assert.True(business.Insert(sale) && business.Insert(credit) && business.Insert(refused));
            Assert.True(sale.Id > 0);

            sale.ResponseDate = day.AddSeconds(1);
            Assert.True(business.Update(sale));
            Transaction loaded = business.GetTransaction(sale.Id);
            Assert.Equal(10.10m, loaded.Amount);
            Assert.Equal(day.AddSeconds(1), loaded.ResponseDate);
            Assert.Equal(Transaction.TransactionType.Sale, loaded.Type);
            Assert.Null(loaded.TerminalId);

            // The merchant list returns all three rows, approved or not, in the order they were
            // inserted.
            Assert.Equal(new[] { sale.Id, credit.Id, refused.Id }, Array.ConvertAll(business.GetTransactionsListByMerchantId(merchant.Id), t => t.Id));
            // Null type, from and to mean no restriction: both approved rows match and the refused
            // one is left out.
            Assert.Equal(2, business.GetApprovedTransactionsListBy(merchant.Id, null, null, null).Length);
            Assert.Equal(sale.Id, Assert.Single(business.GetApprovedTransactionsListBy(merchant.Id, Transaction.TransactionType.Sale, null, null)).Id);
            // A start one hour after the sale keeps only the credit, which is a day later.
            Assert.Equal(credit.Id, Assert.Single(business.GetApprovedTransactionsListBy(merchant.Id, null, day.AddHours(1), null)).Id);
            // A range starting exactly at the sale's time includes it, so the lower bound is
            // inclusive; the credit lies outside the range.
            Assert.Equal(sale.Id, Assert.Single(business.GetApprovedTransactionsListBy(merchant.Id, null, day, day.AddHours(1))).Id);
            Assert.Equal(refused.Id, Assert.Single(business.GetDisapprovedTransactionsListBy(merchant.Id, null, null, null)).Id);
            // The only disapproved row is a sale, so filtering for Credit leaves nothing.
            Assert.Empty(business.GetDisapprovedTransactionsListBy(merchant.Id, Transaction.TransactionType.Credit, null, null));
        }

        [Fact]
        public void OtherMerchantAndTerminalRepositoryMembers()
        {
            Customer owner = NewCustomer();
            MerchantRepository merchants = new MerchantRepository();
            TerminalRepository terminals = new TerminalRepository();
            Merchant merchant = NewMerchant(owner.Id, true);
            Merchant other = NewMerchant(owner.Id, false);
            Terminal terminal = NewTerminal(merchant.Id, true);

            Assert.Equal(merchant.Id, merchants.GetMerchantByName(merchant.Name).Id);
            Assert.Contains(merchants.GetMerchantsList(), m => m.Id == other.Id);
            MerchantFilter filter = new MerchantFilter();
            filter.CustomerId = owner.Id;
            // Both merchants belong to this owner; adding CanProcessSale = false narrows the
            // result to the refusing one.
            Assert.Equal(2, merchants.GetMerchantsListByFilter(filter).Length);
            filter.CanProcessSale = false;
            Assert.Equal(other.Id, Assert.Single(merchants.GetMerchantsListByFilter(filter)).Id);
            filter = new MerchantFilter();
            filter.Id = merchant.Id;
            Assert.Equal(merchant.Id, Assert.Single(merchants.GetMerchantsListByFilter(filter)).Id);

            merchant.Name = Db.Unique("Renamed ");
            Assert.True(merchants.Update(merchant));
            Assert.Equal(merchant.Name, merchants.GetMerchant(merchant.Id).Name);

            Assert.Contains(terminals.GetTerminalsList(), t => t.Id == terminal.Id);
            Assert.Equal(terminal.Id, Assert.Single(terminals.GetTerminalsListByMerchantCode(merchant.Code)).Id);
            terminal.CanProcessCredit = false;
            Assert.True(terminals.Update(terminal));
            Assert.False(terminals.GetTerminalByCode(terminal.Code).CanProcessCredit);
            // After Delete, the lookup by code returns null rather than throwing.
            Assert.True(terminals.Delete(terminal.Id));
            Assert.Null(terminals.GetTerminalByCode(terminal.Code));
            Assert.True(merchants.Delete(other.Id));
            Assert.Null(merchants.GetMerchant(other.Id));
        }

        [Fact]
        public void LogManagerWritesToLogDb()
        {
            // A unique message ensures the count matches only this entry.
            string message = Db.Unique("log entry ");

            LogManager.Instance.Write(message);

            Assert.Equal(1, Db.CountLogs(message, 1));
        }

        [Fact]
        public void LogManagerFallsBackToStandardError()
        {
            // The log connection points at a server that cannot be reached, with a two-second
            // timeout, so the write fails and the message and the SqlException are expected on
            // standard error.
            SettingsManager.LOGDB_CONNECTIONSTRING = "Data Source=127.0.0.1,9;Connect Timeout=2;Initial Catalog=LogDB;User ID=test;Password=test";
            StringWriter error = Db.CaptureStandardError();
            string message = Db.Unique("unlogged ");

            LogManager.Instance.Write(message);

            Db.WaitFor(() => error.ToString().Contains(message));
            Assert.Contains(message, error.ToString());
            Assert.Contains("SqlException", error.ToString());
        }
    }
}
