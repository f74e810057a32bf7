/*
 * Keeps the user's plans in memory, keyed by id, and persists them to browser local storage under
 * the single key "plans". Load reads that entry once and converts each stored V1 record into a
 * domain plan. Save converts every domain plan back into V1 records, rewrites the whole entry and
 * then raises PlansChanged. Both operations resolve the storage service from a fresh scope on each
 * call and log failures to the console instead of throwing.
 */
using SatisfactoryPlanner.Domain;
using Blazored.LocalStorage;
using Microsoft.Extensions.DependencyInjection;

namespace SatisfactoryPlanner.Client.Services.Saving
{
  public interface IPlanManager
  {
    Dictionary<string, Plan> Plans { get; }
    Task Load();
    Task Save();

    event EventHandler PlansChanged;
  }

  public class PlanManager : IPlanManager
  {
    // using a dictionary to allow for easy access to plans by id
    public Dictionary<string, Plan> Plans { get; private set; } = new Dictionary<string, Plan>();
    private readonly IServiceProvider _services;
    /// <summary>
    /// Set only after a successful read, so a failed Load leaves it false and the next call
    /// retries.
    /// </summary>
    private bool _loaded = false;

    public PlanManager(IServiceProvider services)
    {
      _services = services;
    }

    public async Task Load()
    {
      // Later calls return at once, so plans edited in memory are never overwritten by a second
      // read.
      if (_loaded)
        return;

      using var scope = _services.CreateScope();
      try
      {
        var local = scope.ServiceProvider.GetService<ILocalStorageService>();
        // A missing entry reads as null and becomes an empty dictionary, so a first visit loads
        // zero plans.
        var localStorage = await local.GetItemAsync<Dictionary<string, Services.Saving.V1.Plan>>("plans") ?? new Dictionary<string, V1.Plan>();
        // Calls can overlap while the read is awaited; one that finds the plans loaded by another
        // keeps them.
        if (_loaded)
          return;
        // Replaces the dictionary instead of filling it, so a reference taken before Load keeps
        // the old, empty one.
        Plans = localStorage.ToDictionary(x => x.Key, x => x.Value.ToDomain());
        _loaded = true;
      }
      catch (Exception ex)
      {
        // Any read or conversion error lands here; Plans keeps its previous contents and _loaded
        // stays false.
        Console.WriteLine("Could not load from local storage - " + ex.Message);
      }

    }

    public async Task Save()
    {
      using var scope = _services.CreateScope();
      try
      {
        var local = scope.ServiceProvider.GetService<ILocalStorageService>();
        if (local != null)
        {
          // Every plan is written on each save, so a key removed from Plans disappears from
          // storage too.
          var toSave = Plans.ToDictionary(x => x.Key, x => new V1.Plan(x.Value));
          await local.SetItemAsync("plans", toSave);
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine("Could not save to local storage - " + ex.Message);
      }

      // Raised even when the write failed or no storage service was found, so listeners cannot
      // tell whether the save succeeded.
      OnPlansChanged();
    }

    public event EventHandler PlansChanged;

    protected virtual void OnPlansChanged()
    {
      PlansChanged?.Invoke(this, EventArgs.Empty);
    }
  }


  /// <summary>
  /// Storage and wire format, version 1: plain settable classes that mirror the domain tree Plan,
  /// FactoryGroup, Factory, Section.
  /// </summary>
  public class V1
  {
    // mapping V1 of each domain component
    public class Plan
    {
      public string Id { get; set; }
      public string Name { get; set; }
      public string Description { get; set; }
      public List<FactoryGroup> FactoryGroups { get; set; } = new List<FactoryGroup>();

      public Plan()
      {

      }

      public Plan(SatisfactoryPlanner.Domain.Plan plan)
      {
        Id = plan.Id;
        Name = plan.Name;
        Description = plan.Description;
        FactoryGroups = plan.FactoryGroups.Select(x => new FactoryGroup(x)).ToList();
      }

      public SatisfactoryPlanner.Domain.Plan ToDomain()
      {

        // A null list in stored data becomes an empty domain list, so domain code need not check
        // for null.
        return new Domain.Plan
        {
          Id = Id,
          Name = Name,
          Description = Description,
          FactoryGroups = FactoryGroups?.Select(x => x.ToDomain()).ToList() ?? new List<Domain.FactoryGroup>()
        };

      }
    }

    public class FactoryGroup
    {
      public string Id { get; set; }
      public string Name { get; set; }
      public string Description { get; set; }
      public List<Factory> Factories { get; set; } = new List<Factory>();

      public FactoryGroup()
      {

      }

      public FactoryGroup(Domain.FactoryGroup group)
      {
        Id = group.Id;
        Name = group.Name;
        Description = group.Description;
        Factories = group.Factories.Select(x => new Factory(x)).ToList();
      }

      public Domain.FactoryGroup ToDomain()
      {

        return new Domain.FactoryGroup
        {
          Id = Id,
          Name = Name,
          Description = Description,
          Factories = Factories?.Select(x => x.ToDomain()).ToList() ?? new List<Domain.Factory>()
        };

      }

    }

    public class Factory
    {
      public string Id { get; set; }
      public string Name { get; set; }
      public int DuplicateMultiplier { get; set; }
      public List<Section> Sections { get; set; } = new List<Section>();

      public Factory()
      {

      }

      public Factory(Domain.Factory factory)
      {
        Id = factory.Id;
        Name = factory.Name;
        DuplicateMultiplier = factory.DuplicateMultiplier;
        Sections = factory.Sections.Select(x => new Section(x)).ToList();
      }

      public Domain.Factory ToDomain()
      {

        return new Domain.Factory
        {
          Id = Id,
          Name = Name,
          DuplicateMultiplier = DuplicateMultiplier,
          Sections = Sections?.Select(x => x.ToDomain()).ToList() ?? new List<Domain.Section>()
        };
      }
    }

    public class Section
    {
      public string RecipeId { get; set; }
      public double Quantity { get; set; }
      public double Power { get; set; }

      public Section()
      {

      }

      public Section(Domain.Section section)
      {
        RecipeId = section.RecipeId;
        Quantity = section.Quantity;
        Power = section.Power;

      }

      public Domain.Section ToDomain()
      {
        return new Domain.Section
        {
          RecipeId = RecipeId,
          Quantity = Quantity,
          Power = Power,
        };
      }
    }
  }
}
