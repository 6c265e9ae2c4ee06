using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ImageGear.Web.Services")]
