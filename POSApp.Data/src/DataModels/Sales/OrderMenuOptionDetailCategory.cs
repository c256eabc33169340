/*
 * Groups ordered option rows under one option category.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Sales
{
    public class OrderMenuOptionDetailCategory
    {
        public List<OrderMenuOptionDetail> OrderMenuOptionDetail { get; set; }
    }
}
