using System;
using System.Linq.Expressions;
using Core.Contract.Interfaces;

namespace Core.Contract.Sector
{
    [Serializable]
    public class ScriptFilter : Sector
    {
        private string _script;

        public string Script
        {
            get { return _script; }
            set
            {
                if (value == _script) return;
                _script = value;
                OnPropertyChanged(nameof(Script));
                RaisePropertyChanged(() => Script);
                UpdateDisplayName();
            }
        }

        public ScriptFilter(IFilterable parent, string script) : base(parent)
        {
            Script = script;
        }

        /// <summary>
        /// When creating the query, create a where clause for the filter. ([{0}] {1} {2}, columnName, _filterOperator, Value)
        /// </summary>
        /// <param name="column">Column of the clause</param>
        /// <returns>A string representing the where clause for this filter.</returns>
        public override string GetWhereClause(Column column)
        {
            // The script is used as the whole where clause, and the column is ignored.
            return Script;
        }
        /// <summary>
        /// The Name of the filter
        /// </summary>
        public override string ToString()
        {
            return Script ?? "";
        }

        protected override void UpdateDisplayName()
        {
            DisplayName = Script ?? "";
        }

        /// <summary>
        /// Valid means running the script as a query does not throw; any exception counts as
        /// invalid.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                GetFeatureCollectionBySqlQuery(false);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
