using Xunit;

namespace Ldclasslibrary.Tests
{
    // The tests share one database and the application folder's log files, so they run one at a time.
    [CollectionDefinition("Database")]
    public class DatabaseCollection { }
}
