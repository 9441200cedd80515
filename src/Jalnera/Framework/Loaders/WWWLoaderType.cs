/*
 * Two loader modes; Normal is zero, so it is the default value.
 */
using UnityEngine;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Loaders
{
    public enum WWWLoaderType
    {
        Normal,
        FromCacheOrDL
    }
}
