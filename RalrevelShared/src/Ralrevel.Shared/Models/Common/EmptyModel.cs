/*
 * Cache model with no data fields beyond its fixed identifier.
 */
using System;
using Ralrevel.Shared.Core.Caching.Models;

namespace Ralrevel.Shared.Models.Common
{
    public class EmptyCacheModel : BaseCacheModel
    {
        public override Guid Id => Guid.Empty;
    }
}
