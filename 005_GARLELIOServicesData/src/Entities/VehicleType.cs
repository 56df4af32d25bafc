/*
 * Lookup entity pairing an id with a name, not scoped to a PTNetwork.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	public class VehicleType : IDataTableModel
{
	public int Id { get; set; }
	public string Name { get; set; }
}
}
