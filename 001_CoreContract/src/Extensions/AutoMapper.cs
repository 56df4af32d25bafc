/*
 * Provides extension helpers for AutoMapper map setup and for lenient Guid parsing.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using AutoMapper;

namespace Core.Contract.Extensions
{
    public static class AutoMapper
    {
        public static IMappingExpression<TSource, TDestination> IgnoreAllNonExisting<TSource, TDestination>(this IMappingExpression<TSource, TDestination> expression)
        {
            var sourceType = typeof(TSource);
            var destinationType = typeof(TDestination);
            // Looks up the already registered static type map for this source and destination
            // pair, so that map must exist before this is called; First throws if none matches.
            var existingMaps = global::AutoMapper.Mapper.GetAllTypeMaps().First(x => x.SourceType.Equals(sourceType) && x.DestinationType.Equals(destinationType));
            // A reverse map lists its unmapped source members too; only destination members can
            // be ignored here.
            foreach (var property in existingMaps.GetUnmappedPropertyNames().Where(name => destinationType.GetProperty(name) != null))
            {
                expression.ForMember(property, opt => opt.Ignore());
            }

            return expression;
        }

        public static Guid GetGuid(this string guid)
        {
            // Any unparsable input, including null, yields Guid.Empty instead of an exception.
            return Guid.TryParse(guid, out var parsedGuid) ? parsedGuid : Guid.Empty;
        }
    }
}
