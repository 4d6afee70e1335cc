/*
 * Diagram manager whose Name is the base DiagramManager's name prefixed with "StandWise ".
 */
using Teldevex.Galrivik.DomainLayer.Diagram;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Diagram
{
    public class StandWiseDiagramManager : DiagramManager
    {
        public override string Name
        {
            get
            {
                return "StandWise " + base.Name;
            }
        }
    }
}
