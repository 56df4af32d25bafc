namespace Core.Contract.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.5.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#AAFFB700")]
        public string SelectionColor {
            get {
                return ((string)(this["SelectionColor"]));
            }
            set {
                this["SelectionColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public float SelectionPointSize {
            get {
                return ((float)(this["SelectionPointSize"]));
            }
            set {
                this["SelectionPointSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Circle")]
        public string SelectionPointShape {
            get {
                return ((string)(this["SelectionPointShape"]));
            }
            set {
                this["SelectionPointShape"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF333333")]
        public string DefaultPointColor {
            get {
                return ((string)(this["DefaultPointColor"]));
            }
            set {
                this["DefaultPointColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Circle")]
        public string DefaultPointShape {
            get {
                return ((string)(this["DefaultPointShape"]));
            }
            set {
                this["DefaultPointShape"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public float DefaultPointSize {
            get {
                return ((float)(this["DefaultPointSize"]));
            }
            set {
                this["DefaultPointSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF333333")]
        public string DefaultPointOutlineColor {
            get {
                return ((string)(this["DefaultPointOutlineColor"]));
            }
            set {
                this["DefaultPointOutlineColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public float DefaultPointOutlineWidth {
            get {
                return ((float)(this["DefaultPointOutlineWidth"]));
            }
            set {
                this["DefaultPointOutlineWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF333333")]
        public string DefaultLineColor {
            get {
                return ((string)(this["DefaultLineColor"]));
            }
            set {
                this["DefaultLineColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public float DefaultLineWidth {
            get {
                return ((float)(this["DefaultLineWidth"]));
            }
            set {
                this["DefaultLineWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#55333333")]
        public string DefaultAreaColor {
            get {
                return ((string)(this["DefaultAreaColor"]));
            }
            set {
                this["DefaultAreaColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF333333")]
        public string DefaultAreaOutlineColor {
            get {
                return ((string)(this["DefaultAreaOutlineColor"]));
            }
            set {
                this["DefaultAreaOutlineColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#AAFF0000")]
        public string HighlightColor {
            get {
                return ((string)(this["HighlightColor"]));
            }
            set {
                this["HighlightColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public float DefaultAreaOutlineWidth {
            get {
                return ((float)(this["DefaultAreaOutlineWidth"]));
            }
            set {
                this["DefaultAreaOutlineWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Geometry")]
        public string GeometryColumnName {
            get {
                return ((string)(this["GeometryColumnName"]));
            }
            set {
                this["GeometryColumnName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OriginalId")]
        public string OriginalIdColumnName {
            get {
                return ((string)(this["OriginalIdColumnName"]));
            }
            set {
                this["OriginalIdColumnName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("COREID")]
        public string IndexColumnName {
            get {
                return ((string)(this["IndexColumnName"]));
            }
            set {
                this["IndexColumnName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("75000")]
        public int MaxRecordsToDraw {
            get {
                return ((int)(this["MaxRecordsToDraw"]));
            }
            set {
                this["MaxRecordsToDraw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3.6")]
        public float ConvertKMHtoMSCoefficient {
            get {
                return ((float)(this["ConvertKMHtoMSCoefficient"]));
            }
            set {
                this["ConvertKMHtoMSCoefficient"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Settings.xml")]
        public string SettingsFilename {
            get {
                return ((string)(this["SettingsFilename"]));
            }
            set {
                this["SettingsFilename"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0} % [{1}/{2}] of {3} saved.")]
        public string SaveOnDBRecords {
            get {
                return ((string)(this["SaveOnDBRecords"]));
            }
            set {
                this["SaveOnDBRecords"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0} % of {1} loaded.")]
        public string PercentageOfRecordsLoaded {
            get {
                return ((string)(this["PercentageOfRecordsLoaded"]));
            }
            set {
                this["PercentageOfRecordsLoaded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Road-Network features")]
        public string RoadNetworkFeature {
            get {
                return ((string)(this["RoadNetworkFeature"]));
            }
            set {
                this["RoadNetworkFeature"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0} % of internal {1} conversion finished.")]
        public string InternalConversion {
            get {
                return ((string)(this["InternalConversion"]));
            }
            set {
                this["InternalConversion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0} % of finding extent of {1} finished.")]
        public string FindExtentOf {
            get {
                return ((string)(this["FindExtentOf"]));
            }
            set {
                this["FindExtentOf"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Rebuilding Indexes")]
        public string RebuildingIndexes {
            get {
                return ((string)(this["RebuildingIndexes"]));
            }
            set {
                this["RebuildingIndexes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Feature Restrictions")]
        public string FeatureRestrictions {
            get {
                return ((string)(this["FeatureRestrictions"]));
            }
            set {
                this["FeatureRestrictions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Results")]
        public string Results {
            get {
                return ((string)(this["Results"]));
            }
            set {
                this["Results"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Preparing ...")]
        public string preparing {
            get {
                return ((string)(this["preparing"]));
            }
            set {
                this["preparing"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#82680000")]
        public string MeasurementColor {
            get {
                return ((string)(this["MeasurementColor"]));
            }
            set {
                this["MeasurementColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Projection set not found, please Contact Northwind Cartography.")]
        public string ProjectionsNotFound {
            get {
                return ((string)(this["ProjectionsNotFound"]));
            }
            set {
                this["ProjectionsNotFound"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Projection.xml")]
        public string ProjectionFileName {
            get {
                return ((string)(this["ProjectionFileName"]));
            }
            set {
                this["ProjectionFileName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BatchCalculation.xml")]
        public string BatchCalculationFilename {
            get {
                return ((string)(this["BatchCalculationFilename"]));
            }
            set {
                this["BatchCalculationFilename"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PublishingTemplates.xml")]
        public string PublishingTemplatesFilename {
            get {
                return ((string)(this["PublishingTemplatesFilename"]));
            }
            set {
                this["PublishingTemplatesFilename"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Projects.xml")]
        public string ProjectsFileName {
            get {
                return ((string)(this["ProjectsFileName"]));
            }
            set {
                this["ProjectsFileName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#55262626")]
        public string IsWmsCheckedDarkThemeColor {
            get {
                return ((string)(this["IsWmsCheckedDarkThemeColor"]));
            }
            set {
                this["IsWmsCheckedDarkThemeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#55999999")]
        public string IsWmsNotCheckedDarkThemeColor {
            get {
                return ((string)(this["IsWmsNotCheckedDarkThemeColor"]));
            }
            set {
                this["IsWmsNotCheckedDarkThemeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5, 0")]
        public global::System.Drawing.Point DefaultLabelOffset {
            get {
                return ((global::System.Drawing.Point)(this["DefaultLabelOffset"]));
            }
            set {
                this["DefaultLabelOffset"] = value;
            }
        }
    }
}
