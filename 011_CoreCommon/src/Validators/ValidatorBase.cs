using System;
using System.Linq.Expressions;
using FluentValidation;

namespace Core.Common.Validators
{
    public abstract class ValidatorBase<T> : AbstractValidator<T>
    {
        /// <summary>
        /// Starts a rule for the property and lets the caller add its validators to it.
        /// </summary>
        protected void RuleFor<TProperty>(Expression<Func<T, TProperty>> expression, Action<IRuleBuilderInitial<T, TProperty>> rules)
        {
            rules(RuleFor(expression));
        }
    }
}
