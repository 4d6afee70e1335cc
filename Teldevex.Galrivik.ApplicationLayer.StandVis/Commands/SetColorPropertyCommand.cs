/*
 * Lets the user edit a single Color property of a control table object through the standard colour
 * dialog, using reflection. The constructor checks that the property belongs to the object's own
 * type and has the type Color. Do then starts the dialog with the property's current value and
 * writes the chosen colour back only if the user presses OK.
 */
using System.Reflection;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.BaseLayer.PropertyGridElements;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using Teldevex.Galrivik.DomainLayer.StandVis;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Commands {
    using System.Drawing;

    public class SetColorPropertyCommand : CommandBase {
        private object _controlTable;
        private PropertyInfo _property;

        public SetColorPropertyCommand(object controlTable, PropertyInfo property) {
            // DeclaringType must equal the exact runtime type, so a Color property inherited from
            // a base class is rejected. A null argument throws NullReferenceException here.
            if (property.DeclaringType != controlTable.GetType())
                throw new GalrivikConfigurationErrorException("Property to set color for does not exist for given type");
            if (property.PropertyType != typeof(Color))
                throw new GalrivikConfigurationErrorException("Property to set color for is not of color type");

            _controlTable = controlTable;
            _property = property;
        }

        public override void Do() {
            ColorDialog cd = new ColorDialog();
            cd.FullOpen = true;
            cd.SolidColorOnly = true;
            cd.Color = (Color)_property.GetValue(_controlTable, null);

            if (cd.ShowDialog() == DialogResult.OK) {
                // Cancelling leaves the property unchanged.
                _property.SetValue(_controlTable, cd.Color, null);
            }
        }
    }
}
