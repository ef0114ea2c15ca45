using System.Runtime.CompilerServices;

// The auth file reader is internal; its tests live in DeleteUserData.Tests.
[assembly: InternalsVisibleTo("DeleteUserData.Tests")]
