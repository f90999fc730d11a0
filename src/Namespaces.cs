/*
 * Namespaces that files import but that hold nothing of their own yet; declared here so that
 * those imports resolve.
 */
namespace QUARENEX.Configuration { }
namespace QUARENEX.Hash { }
namespace QUARENEX.Client { }
namespace QUARENEX.Framework { }
namespace QUARENEX.Common { }
namespace QUARENEX.Gateways { }
namespace QUARENEX.Gateways.YoungNuts { }
namespace QUARENEX.BackendScript.Database { }
