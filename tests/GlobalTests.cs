/*
 * Unit tests for the customer business class's cache, its error logging and a few shared types,
 * all without a database. CountingCustomerRepository stands in for storage: it counts GetCustomer
 * calls and throws for negative ids, so the tests can tell a cache hit from a repository hit and
 * force failures. RecordingLogManager keeps the log messages, and LoggingService routes CreateLog
 * to it so the text layout can be checked. The failure tests clear the log connection string,
 * capture standard error, and wait for the expected text before asserting on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DI.Global.Managers;
using DI.Global.Services;
using DI.TestService.BusinessObjects.Contracts;
using DI.TestService.BusinessObjects.Types.DataModel;
using DI.TestService.BusinessObjects.Types.Filters;
using VELMEDOR.TestService.BusinessRules;
using VELMEDOR.TestService.Global.Managers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Counts lookups; a negative id makes a call throw.
    /// </summary>
    public class CountingCustomerRepository : ICustomerRepository
    {
        /// <summary>
        /// Incremented before the id check, so a failing lookup still counts as one repository hit.
        /// </summary>
        public int Lookups;

        public Customer GetCustomer(long customerId)
        {
            Lookups++;
            // The message carries the id, so a test passing -_id can predict the exact text
            // "lookup failed -" followed by the ticks.
            if (customerId < 0)
                throw new InvalidOperationException("lookup failed " + customerId);
            Customer customer = new Customer();
            customer.Id = customerId;
            return customer;
        }

        public bool Update(Customer customer)
        {
            // A negative Id makes the write fail; any other customer is reported as updated
            // without storing anything.
            if (customer.Id < 0)
                throw new InvalidOperationException("update failed " + customer.Id);
            return true;
        }

        public Customer GetCustomerByName(string name) { return null; }
        public Customer[] GetCustomersList() { return null; }
        public Customer[] GetCustomersListByFilter(CustomerFilter filter, out int totalRows) { totalRows = 0; return null; }
        public bool Insert(Customer customer) { return true; }
        public bool Delete(long id) { return true; }
        public bool Delete(long[] ids) { return true; }
    }

    public class BusinessCachingTests
    {
        private readonly CountingCustomerRepository _repository = new CountingCustomerRepository();
        private readonly CustomerBusiness _business;
        /// <summary>
        /// Ticks are positive, so _id is a valid lookup and -_id a failing one.
        /// </summary>
        private readonly long _id = DateTime.Now.Ticks;

        public BusinessCachingTests()
        {
            _business = new CustomerBusiness(_repository);
        }

        [Fact]
        public void ASecondLookupComesFromTheCacheUntilAWrite()
        {
            // The first call reaches the repository and the second must return the same cached
            // instance, so Lookups stays at 1.
            Customer first = _business.GetCustomer(_id);
            Assert.Same(first, _business.GetCustomer(_id));
            Assert.Equal(1, _repository.Lookups);

            // Each kind of write must drop the cached entry, even an insert or update of an
            // unrelated new Customer with Id 0.
            Action[] writes = { () => _business.Insert(new Customer()), () => _business.Update(new Customer()), () => _business.Delete(_id) };
            foreach (Action write in writes)
            {
                // After each write the first lookup goes to the repository again and the second is
                // served from the cache.
                write();
                _business.GetCustomer(_id);
                _business.GetCustomer(_id);
            }
            // One lookup from the start plus one after each of the three writes: 1 + 3 = 4.
            Assert.Equal(4, _repository.Lookups);
        }

        [Fact]
        public void AFailedLookupIsLoggedAndThrown()
        {
            // With no log database configured, the logged failure is expected on standard error,
            // which is captured here.
            SettingsManager.LOGDB_CONNECTIONSTRING = null;
            StringWriter error = Db.CaptureStandardError();

            // The lookup failure reaches the caller unwrapped, with the repository's own message.
            Assert.Equal("lookup failed -" + _id, Assert.Throws<InvalidOperationException>(() => _business.GetCustomer(-_id)).Message);

            // Waits because the log text may arrive after the exception has already been thrown.
            Db.WaitFor(() => error.ToString().Contains("lookup failed"));
            Assert.Contains("Exception executing", error.ToString());
            Assert.Contains("lookup failed -" + _id, error.ToString());
        }

        [Fact]
        public void AFailedWriteIsLoggedAndThrown()
        {
            SettingsManager.LOGDB_CONNECTIONSTRING = null;
            StringWriter error = Db.CaptureStandardError();
            Customer customer = new Customer();
            customer.Id = -_id;

            // ThrowsAny plus GetBaseException because the update path may wrap the repository's
            // exception; the innermost one keeps the original message.
            Exception thrown = Assert.ThrowsAny<Exception>(() => _business.Update(customer));

            Assert.Equal("update failed -" + _id, thrown.GetBaseException().Message);
            Db.WaitFor(() => error.ToString().Contains("update failed"));
            Assert.Contains("Exception executing", error.ToString());
        }
    }

    /// <summary>
    /// Each Write overload stores only the message text; WriteOnLastOption stores nothing.
    /// </summary>
    public class RecordingLogManager : ILogManager
    {
        public List<string> Messages = new List<string>();

        public void Write(string message) { Messages.Add(message); }
        public void Write(string message, Exception ex) { Messages.Add(message); }
        public void Write(string message, EventLogEntryType type) { Messages.Add(message); }
        public void WriteOnLastOption(string message, Exception ex) { }
    }

    public class LoggingService : AdminServiceBase
    {
        /// <summary>
        /// Assigns the inherited _logManager so CreateLog writes to the manager given here.
        /// </summary>
        public LoggingService(ILogManager logManager)
        {
            _logManager = logManager;
        }

        public void Log(string diControlKey, string userName, string message)
        {
            CreateLog(diControlKey, userName, message);
        }
    }

    public class GlobalTypesTests
    {
        [Fact]
        public void FilterKeysJoinEveryValueWithEmptyTextForNulls()
        {
            CustomerFilter filter = new CustomerFilter();
            filter.Name = "Acme";
            filter.Type = Customer.CustomerSize.Small;
            filter.PageIndex = 0;
            filter.PageSize = 20;

            // The key has eleven underscore-separated fields: an empty first one, Name, Type, four
            // empty ones, PageIndex 0, PageSize 20 and two trailing empty ones.
            Assert.Equal("_Acme_Small_____0_20__", filter.ToString());
        }

        [Fact]
        public void OutputFieldsAreTheInputOutputProperties()
        {
            // Order matters: Id comes before RowVersion, and a type with no such properties yields
            // an empty list.
            Assert.Equal(new[] { "Id", "RowVersion" }, new Customer().GetOutputFieldNames());
            Assert.Empty(new Country().GetOutputFieldNames());
        }

        [Fact]
        public void CreateLogWritesDateKeyUserAndMessageOneALine()
        {
            RecordingLogManager logManager = new RecordingLogManager();

            new LoggingService(logManager).Log("KEY-1", "alice", "GetCustomer 5");

            // Splitting on Environment.NewLine must give exactly four lines, so the message has no
            // trailing line break.
            string[] lines = logManager.Messages[0].Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(4, lines.Length);
            // Only the prefix is checked because the time value differs on each run.
            Assert.StartsWith("Date\\Time: ", lines[0]);
            Assert.Equal(new[] { "DI Control Key: KEY-1", "User: alice", "GetCustomer 5" }, new[] { lines[1], lines[2], lines[3] });
        }
    }
}
