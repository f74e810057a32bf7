using FluentValidation;

namespace SatisfactoryPlanner.Domain;

/// <summary>
/// Refuses a blank Name. ValidateValue is the shape MudForm's Validation takes: it validates the
/// one property the field names.
/// </summary>
public abstract class NameValidator<T> : AbstractValidator<T> where T : IBreakdownable
{
    protected NameValidator()
    {
        RuleFor(x => x.Name).NotEmpty();
    }

    public Func<object, string, Task<IEnumerable<string>>> ValidateValue => async (model, propertyName) =>
    {
        var result = await ValidateAsync(ValidationContext<T>.CreateWithOptions((T)model, x => x.IncludeProperties(propertyName)));
        return result.Errors.Select(x => x.ErrorMessage);
    };
}

public class PlanValidator : NameValidator<Plan>
{
}

public class FactoryGroupValidator : NameValidator<FactoryGroup>
{
}

public class FactoryValidator : NameValidator<Factory>
{
}
