using System.Runtime.CompilerServices;

// The tests start recognition behind the licence checks, calling the engine as the component does.
[assembly: InternalsVisibleTo("ImageGear.Recognition.Tests")]
