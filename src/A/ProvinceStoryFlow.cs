using System.Collections.Generic;
using GameLogic;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A {

  /// <summary>
  /// Story of one province at a time. It counts as started while a province id is set; finishing
  /// it records the province and clears the id.
  /// </summary>
  public sealed class ProvinceStoryFlow : AHI {
    [GameLogicSupport.Json.Json]
    public HashSet<string> CompletedProvinceIdStories;

    [GameLogicSupport.Json.Json]
    public string CurrentProvinceId;

    public ProvinceStoryFlow() {
      CompletedProvinceIdStories = new HashSet<string>();
      CurrentProvinceId = string.Empty;
    }

    public bool Started => !string.IsNullOrEmpty(CurrentProvinceId);

    public bool Completed => false;

    public bool XA => !Started;

    /// <summary>
    /// Only a province that is not running a story and whose story is not done can start.
    /// </summary>
    public bool CA(string a) {
      return !Started && !CompletedProvinceIdStories.Contains(a);
    }

    public void SA(string a) {
      CurrentProvinceId = a;
    }

    /// <summary>
    /// Starting goes through SA, since Started comes from the province id.
    /// </summary>
    public void LA() {}

    public void QA() {
      CompletedProvinceIdStories.Add(CurrentProvinceId);
      CurrentProvinceId = string.Empty;
    }

    public bool DA(GameLogicModifier a) {
      return false;
    }

    public void NA(DNF a, GameLogic.OperationResult b, List<GNF> c) {}
  }
}
