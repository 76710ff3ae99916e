using System;
using System.Collections.Generic;

namespace Selbera.Domain
{
    /// <summary>
    /// The linear link between a unit and the unit it refers to: value = K * referenceValue + B.
    /// A base unit refers to itself with K = 1 and B = 0.
    /// </summary>
    [Serializable]
    public class EquivalentAlgorithm
    {
        private decimal _k;
        private decimal _b;
        private int _referenceID;

        public EquivalentAlgorithm()
        {
        }

        /// <summary>
        /// K = 1, B = 0: the unit equals the referenced one (or is the base when it refers to itself).
        /// </summary>
        public EquivalentAlgorithm(int referenceID)
            : this(referenceID, 1M, 0M)
        {
        }

        public EquivalentAlgorithm(int referenceID, decimal k, decimal b)
        {
            _referenceID = referenceID;
            _k = k;
            _b = b;
        }

        public decimal K
        {
            get { return _k; }
            set { _k = value; }
        }

        public decimal B
        {
            get { return _b; }
            set { _b = value; }
        }

        /// <summary>
        /// The id of the unit this one refers to.
        /// </summary>
        public int ReferenceID
        {
            get { return _referenceID; }
            set { _referenceID = value; }
        }

        /// <summary>
        /// Follows the references to the base unit (the one that refers to itself) and returns its id.
        /// </summary>
        public int GetBaseID()
        {
            return EquivalentToBase().ReferenceID;
        }

        /// <summary>
        /// Folds the chain of references into one algorithm from the base unit:
        /// value = K * baseValue + B.
        /// </summary>
        public EquivalentAlgorithm EquivalentToBase()
        {
            EquivalentAlgorithm result = new EquivalentAlgorithm(_referenceID, _k, _b);
            List<int> visited = new List<int>();
            int id = _referenceID;
            while (!visited.Contains(id))
            {
                Unit reference = UnitCollection.Units[id];
                EquivalentAlgorithm next = reference.Equivalence;
                // An id no collection knows (a user-defined unit referring to itself) is its own base.
                if (reference.Value != id || next == null || next.ReferenceID == id)
                {
                    result.ReferenceID = id;
                    return result;
                }
                visited.Add(id);
                // value = K * (k * x + b) + B = (K * k) * x + (K * b + B)
                result.B = result.B + result.K * next.B;
                result.K = result.K * next.K;
                id = next.ReferenceID;
            }
            throw new Selbera.Exceptions.Domain.UnitException("Can't find BaseID!");
        }
    }
}
