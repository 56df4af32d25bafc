/*
 * Holds an AutoMapper type converter that turns a string into a SqlGeometry by calling the
 * ToSqlGeometry extension on it.
 */
using Microsoft.SqlServer.Types;
using AutoMapper;
using Core.Common;

namespace Core.Contract.Converters
{
	public class AutoMapperConverters
	{
		public AutoMapperConverters()
		{
		}

		public class GeomtryTypeConverter :   AutoMapper.TypeConverter<string, SqlGeometry>
		{
			protected override SqlGeometry ConvertCore(string source)
			{
				return source.ToSqlGeometry();
			}
		}
	}
}
