/*
 * Writes one received invoice to SQL Server inside a single transaction: first the header row,
 * then one row for each detail, each linked to the header's new identity. Failures come back as
 * false with a message in LastError rather than as exceptions. Both static fields are shared by
 * every caller. DataAccessLocker is exposed for callers to lock; InsertInvoice does not take it
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Selvaren.Model;

namespace Selvaren.Service.Common
{
    /// <summary>
    /// Stores received invoices in SQL Server, in the tables of Invoice.sql beside this file.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// This method never locks it; any serialising of inserts must be done by the caller.
        /// </summary>
        public static readonly object DataAccessLocker = new object();

        /// <summary>
        /// Only written on failure; a later success leaves the previous message in place.
        /// </summary>
        public static string LastError;

        /// <summary>
        /// Inserts the header and its rows in one transaction, on the direct connection string
        /// when that is chosen, else the built one. False, with LastError, when anything fails.
        /// </summary>
        public static bool InsertInvoice(string ip, netReceiptHeader header, IList<netReceiptDetail> details)
        {
            // The choice is made again on every call, so a change to GlobalData takes effect on
            // the next insert.
            string connectionString = GlobalData.IsDirectConnectionString ? GlobalData.DirectConnectionString : GlobalData.ConnectionString;
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    using (SqlTransaction transaction = connection.BeginTransaction())
                    {
                        // SCOPE_IDENTITY returns the identity created by this INSERT in this
                        // scope. The CAST makes ExecuteScalar return a boxed int, so the unboxing
                        // cast below succeeds.
                        SqlCommand command = new SqlCommand(
                            "INSERT INTO InvoiceHeader (WorkstationIP, Serial_no, Receipt_no, Receipt_time) " +
                            "VALUES (@ip, @serial, @receipt, @time); SELECT CAST(SCOPE_IDENTITY() AS int);",
                            connection, transaction);
                        command.Parameters.AddWithValue("@ip", ip);
                        command.Parameters.AddWithValue("@serial", header.Serial_no);
                        command.Parameters.AddWithValue("@receipt", header.Receipt_no);
                        command.Parameters.AddWithValue("@time", header.Receipt_time);
                        int headerId = (int)command.ExecuteScalar();
                        // With an empty list only the header is written and committed. A null list
                        // throws here and the exception is caught below.
                        foreach (netReceiptDetail detail in details)
                        {
                            // Every command must carry the open transaction; SQL Server rejects
                            // commands on a connection that has a pending local transaction unless
                            // they are enlisted in it.
                            command = new SqlCommand(
                                "INSERT INTO InvoiceDetail (InvoiceHeaderId, Serial_no, Receipt_no, Product_id, Name, Weight_quantity, Unit, Price, Total_price) " +
                                "VALUES (@header, @serial, @receipt, @product, @name, @weight, @unit, @price, @total);",
                                connection, transaction);
                            command.Parameters.AddWithValue("@header", headerId);
                            command.Parameters.AddWithValue("@serial", detail.Serial_no);
                            command.Parameters.AddWithValue("@receipt", detail.Receipt_no);
                            command.Parameters.AddWithValue("@product", detail.Product_id);
                            command.Parameters.AddWithValue("@name", detail.Name);
                            command.Parameters.AddWithValue("@weight", detail.Weight_quantity);
                            command.Parameters.AddWithValue("@unit", detail.Unit);
                            command.Parameters.AddWithValue("@price", detail.Price);
                            command.Parameters.AddWithValue("@total", detail.Total_price);
                            command.ExecuteNonQuery();
                        }
                        // Commit runs only after every detail has been inserted. If anything
                        // throws earlier, the transaction is disposed uncommitted and rolled back,
                        // so a header is never kept without its details.
                        transaction.Commit();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // This also catches a failure to open the connection. In every failure case
                // nothing has been committed.
                LastError = ex.Message;
                return false;
            }
        }
    }
}
