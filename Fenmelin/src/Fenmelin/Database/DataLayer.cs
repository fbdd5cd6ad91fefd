/*
 * Concrete BaseDb with nothing added, so the database helpers can be instantiated.
 */
using System.Data.SqlClient;

namespace Fenmelin.Database
{
    public class DataLayer : BaseDb
    {
        public DataLayer()
            : base()
        {
        }
    }
}
