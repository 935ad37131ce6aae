/*
 * Namespaces some scripts name in a using directive; nothing they use lives in them.
 */
namespace CalneTo
{
}

namespace Stores
{
}
