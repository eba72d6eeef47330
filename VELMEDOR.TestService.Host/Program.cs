/*
 * Opens one WCF host per service over BasicHttpBinding, each at an address read from appSettings,
 * then parks the main thread so the process keeps serving requests.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using DI.TestService.BusinessObjects.Contracts;
using VELMEDOR.TestService.Services;

namespace VELMEDOR.TestService.Host
{
    /// <summary>
    /// Opens the payment and customer admin services at the addresses of App.config and runs until
    /// stopped.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            Open(typeof(PaymentService), typeof(IPaymentService), ConfigurationManager.AppSettings["PaymentServiceAddress"]);
            Open(typeof(AdminCustomerService), typeof(IAdminCustomerService), ConfigurationManager.AppSettings["AdminCustomerServiceAddress"]);
            Console.WriteLine("Press Ctrl+C to stop.");
            // Blocking forever keeps the process, and with it both hosts, alive; neither host is
            // closed here.
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(Type serviceType, Type contractType, string address)
        {
            ServiceHost host = new ServiceHost(serviceType);
            host.AddServiceEndpoint(contractType, new BasicHttpBinding(), address);
            host.Open();
            Console.WriteLine(serviceType.Name + " listening on " + address);
            // Main drops the returned host, so nothing else holds it or closes it.
            return host;
        }
    }
}
