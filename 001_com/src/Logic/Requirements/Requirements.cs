/*
 * Evaluates item unlock requirements: each Requirement is matched by runtime type to a fresh
 * evaluator, which decides pass or fail against the player profile and shop item. AreValid
 * combines a list with AND, while OrListRequirementEvaluator calls back into AreValid per child to
 * get OR. FindAllRequirementsOfType walks the same tree to collect requirements of one type,
 * including those nested in OR lists.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.config;

namespace Logic.Requirements {
    public class Requirements {
        /// <summary>
        /// Check if the item is unlocked
        /// </summary>
        /// <param name="requirements">Item unlock requirements</param>
        /// <param name="profile">PlayerProfile reference</param>
        /// <returns>True if unlock, False otherwise</returns>
        public static bool AreValid(Requirement[] requirements, PlayerProfile profile, ShopItemTemplate shopItemTemplate) {
            // Null entries are skipped and the first failing requirement ends the check, so an
            // empty array passes. The array itself must not be null.
            foreach (Requirement requirement in requirements) {
                if (requirement == null) {
                    continue;
                } else {
                    IRequirementEvaluator evaluator = GetEvaluator(requirement);
                    if (!evaluator.IsValid(profile, shopItemTemplate)) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Single-requirement form: a null requirement counts as met.
        /// </summary>
        public static bool IsValid(Requirement req, PlayerProfile profile, ShopItemTemplate shopItemTemplate) {
            if (req != null) {
                IRequirementEvaluator evaluator = GetEvaluator(req);
                return evaluator.IsValid(profile, shopItemTemplate);
            }

            return true;
        }

        /// <summary>
        /// Appends to output when one is given, so recursive calls share one list. Example: [Stat
        /// A, OrList[Stat B, Region C]] with T = StatRequirement yields [A, B]. Entries must not be
        /// null, since GetType() is called on each.
        /// </summary>
        public static List<T> FindAllRequirementsOfType<T>(Requirement[] requirements, List<T> output = null) where T : Requirement {
            if (output == null) {
                output = new List<T>();
            }

            var matchType = typeof (T);
            foreach (Requirement currReq in requirements) {
                // IsAssignableFrom also matches subclasses of T; an OrListRequirement is itself
                // added when T matches it, and its children are still searched.
                if (matchType.IsAssignableFrom(currReq.GetType())) {
                    output.Add(currReq as T);
                }

                if (currReq is OrListRequirement) {
                    FindAllRequirementsOfType(((OrListRequirement) currReq).Requirements, output);
                }
            }

            return output;
        }

        /// <summary>
        /// Types are tested in this order and the first match wins, so a subclass of an earlier
        /// type gets that earlier evaluator. A new evaluator is built on every call. Unknown types
        /// throw RequirementEvaluatorNotFoundException, so each new requirement type needs a branch
        /// here.
        /// </summary>
        private static IRequirementEvaluator GetEvaluator(Requirement requirement) {
            StatRequirement statReq = requirement as StatRequirement;
            if (statReq != null) {
                return new StatRequirementEvaluator(statReq);
            }

            DateTimeRequirement dtReq = requirement as DateTimeRequirement;
            if (dtReq != null) {
                return new DateTimeRequirementEvaluator(dtReq);
            }

            OrListRequirement orlReq = requirement as OrListRequirement;
            if (orlReq != null) {
                return new OrListRequirementEvaluator(orlReq);
            }

            RegionRequirement rReq = requirement as RegionRequirement;
            if (rReq != null) {
                return new RegionRequirementEvaluator(rReq);
            }

            LanguageRequirement lReq = requirement as LanguageRequirement;
            if (lReq != null) {
                return new LanguageRequirementEvaluator(lReq);
            }

            DaysSincePurchaseRequirement dspReq = requirement as DaysSincePurchaseRequirement;
            if (dspReq != null) {
                return new DaysSincePurchaseRequirementEvaluator(dspReq);
            }

            DaysSinceLoginRequirement dsllReq = requirement as DaysSinceLoginRequirement;
            if (dsllReq != null) {
                return new DaysSinceLoginRequirementEvaluator(dsllReq);
            }

            PurchaseLimitRequirement plReq = requirement as PurchaseLimitRequirement;
            if (plReq != null) {
                return new PurchaseLimitRequirementEvaluator(plReq);
            }

            throw new RequirementEvaluatorNotFoundException(requirement);
        }
    }
}
