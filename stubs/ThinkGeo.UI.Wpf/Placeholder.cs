namespace ThinkGeo.UI.Wpf { internal class Placeholder { } }
