/*
 * Immutable parameter bundle naming a source project and a target project, the selected items and
 * a SpitfireExtensions value; the constructor fixes all four and exposes them read-only.
 */
using Core.Common.Enumerations;
using Core.Contract.Spitfire.DataTransferObjects;
using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire
{
    public class CopyProdrParams
    {
        private readonly string _fromProjectId;
        private readonly string _toProjectId;
        /// <summary>
        /// The sequence is stored by reference and not copied, so a lazily evaluated sequence is
        /// enumerated again on each read of SelectedItems, and changes to an underlying list stay
        /// visible.
        /// </summary>
        private readonly IEnumerable<SpitfireItemContract> _selectedItems;
        private readonly SpitfireExtensions _spitfireExtensions;

        public CopyProdrParams(
            string fromProjectId,
            string toProjectId,
            IEnumerable<SpitfireItemContract> selectedItems,
            SpitfireExtensions spitfireExtensions)
        {
            _fromProjectId = fromProjectId;
            _toProjectId = toProjectId;
            _selectedItems = selectedItems;
            _spitfireExtensions = spitfireExtensions;
        }

        public string FromProjectId
        {
            get { return _fromProjectId; }
        }

        public string ToProjectId
        {
            get { return _toProjectId; }
        }

        public IEnumerable<SpitfireItemContract> SelectedItems
        {
            get { return _selectedItems; }
        }

        public SpitfireExtensions SpitfireExtensions
        {
            get { return _spitfireExtensions; }
        }
    }
}
