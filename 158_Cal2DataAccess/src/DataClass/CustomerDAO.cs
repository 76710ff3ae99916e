/*
 * Reads and writes Customer rows through a new Cal2Context that each method creates and its using
 * block disposes, so methods share no entity tracking. Reads treat a row as live when IsDelete is
 * not true, and removing a customer only sets that flag. Collection readers run a query through
 * Load or ToList and return the context's Local collection. In a fresh context, that collection
 * holds only the entities the query brought in. Saves choose insert or update by whether
 * NewCustomerID is empty, generating an ID for new rows, and report success as SaveChanges writing
 * at least one row.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess.DataClass
{
    public class CustomerDAO
    {
        /// <summary>
        /// Get all data
        /// </summary>
        /// <returns>ObservableCollection<Customer></returns>
        public static ObservableCollection<Customer> GetData()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // The filter keeps rows whose IsDelete is false or null. Load pulls them into the
                // context, so Local on the next line holds exactly those customers, with the query
                // sorting by name.
                context.Customers.Where(t => t.IsDelete != true).OrderBy(c => c.Name).Load();
                // Local is the context's own tracked collection, so the caller receives entities
                // from a context that the using block disposes on return.
                return context.Customers.Local;
            }
        } 

        public static System.Collections.Generic.List<string> GetDistinctCustomerNameList()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Unlike the other reads in this class, this query has no IsDelete filter, so
                // names of soft-deleted customers are included. Distinct runs in the database.
                var selectDistinctNameText = context.Customers.Select(t => t.Name).Distinct();

                return selectDistinctNameText == null ? null : selectDistinctNameText.ToList();
            }
        }

        /// <summary>
        /// 获取指定名称的客户信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool NameIsExisted(string name)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Exact name match among live rows only; a customer with the same name that has
                // IsDelete set does not count as existing.
                var item = context.Customers.Where(t => t.IsDelete != true && t.Name.Equals(name)).FirstOrDefault();
                return item != null;
            }
        }

        /// <summary>
        /// Get  information about customer by newCustomerID (UI Interface)
        /// </summary>
        /// <param name="newCustomerID">new customer id</param>
        /// <returns>Customer</returns>
        public static Customer GetDataByCustomerID(string newCustomerID)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Returns null when no live customer has this ID, including when the row exists
                // but is soft-deleted.
                return context.Customers.Where(t => t.IsDelete != true && t.NewCustomerID == newCustomerID).FirstOrDefault();
            }
        }

        /// <summary>
        /// Get  information about customer by customer Name (UI Interface)
        /// </summary>
        /// <param name="customerName">customer name</param>
        /// <returns>Customer</returns>
        public static Customer GetDataByCustomerName(string customerName)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // If several live customers share the name, FirstOrDefault returns one of them
                // with no ordering applied, or null when none match.
                return context.Customers.Where(t => t.IsDelete != true && t.Name == customerName).FirstOrDefault();
            }
        }

        /// <summary>
        /// Get data under condition
        /// </summary>
        /// <param name="pagingConfig">pagingConfig</param>
        /// <param name="Name">customer name</param>
        /// <param name="Contacts">contacts</param>
        /// <param name="Telephone">telephone</param>
        /// <param name="Website">website</param>
        /// <param name="Fax">fax</param>
        /// <param name="Email">email</param>
        /// <param name="ZipCode">ZipCode</param>
        /// <param name="Operator">operator</param>
        /// <param name="nType">(create date-1,modify date-2,no-0)</param>
        /// <param name="DateLow">date start</param>
        /// <param name="DateHigh">date hi</param>
        /// <returns>ObservableCollection<Customer></returns>
        public static ObservableCollection<Customer> GetDataByCondition(PagingConfig pagingConfig, string Name, string Contacts, 
            string Telephone, string Website, string Fax, string Email, string ZipCode, string Operator, int nType, 
            DateTime DateLow, DateTime DateHigh)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // The query is built up step by step and only runs when the paged result is
                // materialised below.
                var customerList = context.Customers.Where(t => t.IsDelete != true);

                // Each text filter applies only when its argument is non-empty and becomes a
                // substring match, so Name "abc" matches "xabcx". Filters combine with AND.
                if(!string.IsNullOrEmpty(Name))
                    customerList = customerList.Where(t => t.Name.Contains(Name));
                if(!string.IsNullOrEmpty(Contacts))
                    customerList = customerList.Where(t => t.Contacts.Contains(Contacts));
                if(!string.IsNullOrEmpty(Telephone))
                    customerList = customerList.Where(t => t.Telephone.Contains(Telephone));
                if(!string.IsNullOrEmpty(Website))
                    customerList = customerList.Where(t => t.Website.Contains(Website));
                if(!string.IsNullOrEmpty(Fax))
                    customerList = customerList.Where(t => t.Fax.Contains(Fax));
                if(!string.IsNullOrEmpty(Email))
                    customerList = customerList.Where(t => t.Email.Contains(Email));
                if(!string.IsNullOrEmpty(ZipCode))
                    customerList = customerList.Where(t => t.ZipCode.Contains(ZipCode));
                if (!string.IsNullOrEmpty(Operator))
                    customerList = customerList.Where(t => t.Operator.Contains(Operator));

                // nType picks the date range: 1 filters and sorts by CreateDate, 2 by UpdateDate,
                // and any other value skips the range and sorts by UpdateDate. DateLow is
                // inclusive and DateHigh exclusive, so one whole day is that day's midnight up to
                // the next day's midnight.
                if (nType == 1)
                {
                    customerList = customerList.Where(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh)
                        .OrderByDescending(t => t.CreateDate);
                }
                else if(nType == 2)
                {
                    customerList = customerList.Where(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh)
                        .OrderByDescending(t => t.UpdateDate);
                }
                else
                {
                    customerList = customerList.OrderByDescending(t => t.UpdateDate);
                }

                // ToList runs the paged query, which attaches the page's customers to the context.
                // SetSequence receives the first row's number as SkipCount + 1, so SkipCount 20
                // gives 21, or null when there is no paging config.
                customerList.TurnToPage(pagingConfig, t => t.UpdateDate, false).ToList().SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);

                // Local holds the same entity instances the list above contained, limited to this
                // page because the context started empty.
                return context.Customers.Local;
            }
        }

        /// <summary>
        /// Save customer into database
        /// </summary>
        /// <param name="customer">Customer</param>
        /// <returns>bool</returns>
        public static bool Save(Customer customer)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // An empty or null NewCustomerID marks a new customer. It gets a generated ID,
                // written back onto the caller's object, and is added for insert; otherwise the
                // row is updated by its ID.
                if (string.IsNullOrEmpty(customer.NewCustomerID))
                {
                    customer.NewCustomerID = Cal2Guid.NewGuid();
                    context.Customers.Add(customer);
                }
                else
                    context.Update(customer.NewCustomerID, customer);

                // True only when SaveChanges reports at least one affected row.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 保存，如果有相同名称，则返回已经存在的客户信息
        /// </summary>
        /// <param name="customer"></param>
        /// <returns>bool</returns>
        public static bool SaveByName(ref Customer customer)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // The name is copied to a local because a ref parameter cannot be used inside a
                // lambda, and the lookup query below needs it.
                string name = customer.Name;
                // When a live customer already has this name, nothing is saved. The caller's
                // reference is replaced with the stored customer, and the method returns true if
                // that row was found.
                if (context.Customers.Where(t => t.IsDelete != true).Select(t => t.Name).Contains(customer.Name))
                {
                    customer = context.Customers.Where(t => t.IsDelete != true && t.Name == name).FirstOrDefault();
                    if (customer != null)
                        return true;
                    else 
                        return false;
                }

                // With no name clash, the customer is inserted or updated exactly as in Save.
                if (string.IsNullOrEmpty(customer.NewCustomerID))
                {
                    customer.NewCustomerID = Cal2Guid.NewGuid();
                    context.Customers.Add(customer);
                }
                else
                    context.Update(customer.NewCustomerID, customer);

                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Delete customer from database
        /// </summary>
        /// <param name="customerList">ObservableCollection<Customer></param>
        /// <returns>bool</returns>
        public static bool Delete(ObservableCollection<Customer> customerList)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Each customer is looked up by ID in this context, so the flag change lands on a
                // tracked entity.
                foreach (var customer in customerList)
                {
                    //1 find the data in database and update it to database
                    var get = context.Customers.FirstOrDefault(t => t.NewCustomerID.Equals(customer.NewCustomerID));
                    // IDs with no matching row are skipped rather than failing the whole batch.
                    if (get == null) continue;

                    // Soft delete: the row stays in the table with IsDelete set, and every other
                    // read in this class filters it out apart from the distinct name list.
                    get.IsDelete = true;
                    context.Update(get.NewCustomerID, get);
                }

                // All flag changes go out in one SaveChanges. An empty list, or one holding only
                // unknown IDs, writes nothing and returns false.
                return context.SaveChanges() > 0;
            }
        }
    }
}
