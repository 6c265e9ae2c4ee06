using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ImageGear.Web.Services")]
[assembly: InternalsVisibleTo("ImageGear.Web.UI")]
