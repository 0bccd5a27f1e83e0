/*
 * Declares a sealed class that has no members.
 */
using System.IO.Compression;

namespace Saga.Utils
{
    public sealed class Compression
    {
    }
}
