// Namespaces whose classes are all still in the csproj's NOT YET BUILT block; the registrations
// import them. This file goes once they are built.
namespace IxdaLix.Pages.Common { }
namespace IxdaLix.Services.Entur { }
namespace IxdaLix.Services.ShareService { }
