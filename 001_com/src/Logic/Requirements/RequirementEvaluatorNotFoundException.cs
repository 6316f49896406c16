/*
 * Thrown by Requirements.GetEvaluator when a requirement has no matching evaluator; the message
 * carries the requirement's runtime type name.
 */
using System;
using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
    public class RequirementEvaluatorNotFoundException : Exception
    {
        public RequirementEvaluatorNotFoundException(Requirement requirement)
            : base(string.Format("Could not find evaluator for requirement of type {0}", requirement.GetType().Name))
        {
        }
    }
}
