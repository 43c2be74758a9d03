using System;

// Stand-in for the phone's store page: there is no store on this machine, so Show() only says so.
namespace Microsoft.Phone.Tasks
{
    public class MarketplaceDetailTask
    {
        public void Show() {
            Console.WriteLine("There is no store on this machine: the full version cannot be bought here.");
        }
    }
}
