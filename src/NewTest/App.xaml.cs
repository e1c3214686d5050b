using System.Windows;

namespace NewTest
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
