using System;

namespace PrilaVan
{
    /// <summary>
    /// A shop button's buy action and the power level it is called with.
    /// </summary>
    public class AidShopActionAndParameters
    {
        public readonly Action<int> Action;
        public readonly int Parameter1;

        public AidShopActionAndParameters(Action<int> action, int parameter1)
        {
            Action = action;
            Parameter1 = parameter1;
        }
    }
}
