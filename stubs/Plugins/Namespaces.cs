// Stand-in for the purchase and support plug-ins, of which the scripts only name the namespaces.
// An empty namespace is not seen from another assembly, so src compiles this file in itself.
namespace GamePurchase { }

namespace SupportService { }
