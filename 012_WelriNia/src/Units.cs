/*
 * Declares a Units type whose two constructors have empty bodies and store nothing.
 */
namespace WelriNia
{
    public class Units
    {
        public Units()
        {

        }

        public Units(PositionFeedbackUnits defUnits)
        {

        }


    }
}
