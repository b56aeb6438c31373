/*
 * Describes a bundle of gems, food, iron and recruits read from JSON, which is checked against a
 * player's holdings and then applied to an owner. Checking comes before applying: AA tests
 * affordability before FA deducts, and IA tests storage room before JA grants, because FA and JA
 * do no checks themselves. MDF narrows the bundle to one resource, KNF adds item counts that RA
 * builds, and ANF is the base for events reporting a resource change.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    public abstract class BDF
    {
        protected BDF()
        {
        }

        [Json(Optional = true)] public int Gems;

        [Json(Optional = true)] public int Food;

        [Json(Optional = true)] public int Iron;

        [Json(Optional = true)] public int Recruits;

        /// <summary>
        /// Any type other than the four stored resources yields 0.
        /// </summary>
        public int EA(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Gems:
                    return Gems;
                case ResourceType.Food:
                    return Food;
                case ResourceType.Iron:
                    return Iron;
                case ResourceType.Recruits:
                    return Recruits;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns how much food or iron is still missing, floored at 0. A cost of 500 food with
        /// 320 held gives 180, and with 600 held gives 0. Every other type gives 0.
        /// </summary>
        public int CA(ResourceType type, WNF resources)
        {
            switch (type)
            {
                case ResourceType.Food:
                {
                    int num = Food - resources.Food;
                    if (num < 0)
                        num = 0;
                    return num;
                }

                case ResourceType.Iron:
                {
                    int num = Iron - resources.Iron;
                    if (num < 0)
                        num = 0;
                    return num;
                }

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Checks in the order gems, food, iron, recruits, so when several are short only the first
        /// shortage is reported.
        /// </summary>
        public virtual OperationResult AA(WNF resources)
        {
            if (resources.Gems < Gems)
                return OperationResult.NotEnoughGems;

            if (resources.Food < Food)
                return OperationResult.NotEnoughFood;

            if (resources.Iron < Iron)
                return OperationResult.NotEnoughIron;

            if (resources.Recruits < Recruits)
                return OperationResult.NotEnoughRecruits;

            return OperationResult.Ok;
        }

        /// <summary>
        /// Passes the negated amounts to the owner; affordability is not checked here, so AA must
        /// come first.
        /// </summary>
        public virtual void FA(HNF owner)
        {
            owner.PF(-Gems);
            owner.ZF(-Food, false);
            owner.VF(-Iron, false);
            owner.BF(-Recruits, false);
        }

        /// <summary>
        /// Compares held plus granted amounts with the capacity reported for each type; gems are
        /// not checked. For example, with a food capacity of 1000 and 900 held, a reward of 150
        /// makes 1050, so the result is OutOfStorage.
        /// </summary>
        public virtual OperationResult IA(WNF resources)
        {
            RZF capacity = resources.VA;
            if (capacity.XA(ResourceType.Food) < resources.Food + Food)
                return OperationResult.OutOfStorage;

            if (capacity.XA(ResourceType.Iron) < resources.Iron + Iron)
                return OperationResult.OutOfStorage;

            if (capacity.XA(ResourceType.Recruits) < resources.Recruits + Recruits)
                return OperationResult.OutOfStorage;

            return OperationResult.Ok;
        }

        /// <summary>
        /// Passes positive amounts; the flag given to ZF, VF and BF is true here and false in FA.
        /// </summary>
        public virtual void JA(HNF owner)
        {
            owner.PF(Gems);
            owner.ZF(Food, true);
            owner.VF(Iron, true);
            owner.BF(Recruits, true);
        }
    }

    public sealed class MDF : BDF
    {
        public int I;
        public ResourceType Z;

        public MDF()
        {
        }

        /// <summary>
        /// Only the field matching overrideType is set, so any other type leaves all four at zero.
        /// </summary>
        public MDF(int value, ResourceType overrideType)
        {
            switch (overrideType)
            {
                case ResourceType.Gems:
                    Gems = value;
                    break;
                case ResourceType.Food:
                    Food = value;
                    break;
                case ResourceType.Iron:
                    Iron = value;
                    break;
                case ResourceType.Recruits:
                    Recruits = value;
                    break;
            }
            
            Validate();
        }

        [VUF]
        private void Validate()
        {
            I = Gems + Food + Iron + Recruits;
            if (Gems > 0)
            {
                XUF.GA(I == Gems, "Costs.cs:123");
                Z = ResourceType.Gems;
            }
            else if (Food > 0)
            {
                XUF.GA(I == Food, "Costs.cs:128");
                Z = ResourceType.Food;
            }
            else if (Iron > 0)
            {
                XUF.GA(I == Iron, "Costs.cs:133");
                Z = ResourceType.Iron;
            }
            else if (Recruits > 0)
            {
                XUF.GA(I == Recruits, "Costs.cs:138");
                Z = ResourceType.Recruits;
            }
        }
    }

    public sealed class KNF : BDF
    {
        [Json(Optional = true)] public List<string> Items;

        public Dictionary<string, int> KA;

        public KNF()
        {
        }

        /// <summary>
        /// Counts each item name, so a name listed twice gets 2. Until this runs, KA is null and
        /// AA, FA and JA ignore items; with no Items it returns without touching KA.
        /// </summary>
        public void RA(Inventory config)
        {
            if (Items == null)
                return;

            XUF.XA<ItemConfig, string>(Items, config.Items, "Costs.cs:156");
            KA = new Dictionary<string, int>();
            foreach (string item in Items)
            {
                int num;
                if (KA.TryGetValue(item, out num))
                    ++num;
                else
                    num = 1;
                KA[item] = num;
            }
        }

        /// <summary>
        /// A resource shortfall wins; only then is each needed count compared with resources.IF.Z
        /// for that name.
        /// </summary>
        public override OperationResult AA(WNF resources)
        {
            OperationResult operationResult = base.AA(resources);
            if (operationResult != OperationResult.Ok)
                return operationResult;

            if (KA != null)
                foreach (KeyValuePair<string, int> keyValuePair in KA)
                {
                    if (resources.IF.Z(keyValuePair.Key) < keyValuePair.Value)
                        return OperationResult.NotEnoughItems;
                }

            return OperationResult.Ok;
        }

        /// <summary>
        /// Deducts the resources through the base, then passes each item's count negated to JI; JA
        /// below passes the positive counts.
        /// </summary>
        public override void FA(HNF destroyer)
        {
            base.FA(destroyer);
            if (KA == null)
                return;
            foreach (KeyValuePair<string, int> keyValuePair in KA)
                destroyer.JI(keyValuePair.Key, -keyValuePair.Value);
        }

        public override void JA(HNF receiver)
        {
            base.JA(receiver);
            if (KA == null)
                return;
            foreach (KeyValuePair<string, int> keyValuePair in KA)
                receiver.JI(keyValuePair.Key, keyValuePair.Value);
        }
    }
    
    /// <summary>
    /// Base for resource change events: the change (I) and the new amount (Z).
    /// </summary>
    public abstract class ANF : GNF
    {
        public readonly int I;
        public readonly int Z;

        public ANF(int amountDelta, int newAmount)
        {
            I = amountDelta;
            Z = newAmount;
        }
    }
}
