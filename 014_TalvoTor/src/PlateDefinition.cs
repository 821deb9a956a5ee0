namespace TalvoTor
{
    public class PlateDefinition
    {
        public string Name;
        public string PartNumber;

        public int rows;
        public int columns;
        public double xTopOffset;
        public double yTopOffset;
        public double xBottomOffset;
        public double yBottomOffset;
        public double zOffset;
        public double xSpacing;
        public double ySpacing;

        public double maxPeakIncidentPower;
        public double maxAverageIncidentPower;



        public PlateDefinition()
        {
            Init("Default");
        }
        public PlateDefinition(string name)
        {
            Init(name);
        }
        internal int Init(string name)
        {
            if (name != null) Name = name;
            PartNumber = "unknown";
            rows = 8;
            columns = 12;
            xTopOffset = 49.5;
            yTopOffset = 31.5;
            xBottomOffset = 49.5;
            yBottomOffset = 31.5;
            zOffset = -4.0;
            xSpacing = 9.0; // column width in x direction
            ySpacing = 9.0; // row spacing
            maxPeakIncidentPower = 500.0;
            maxAverageIncidentPower = 250.0;
            return 0;
        }

    }
}
