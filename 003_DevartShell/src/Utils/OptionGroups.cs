/*
 * Declares two interfaces around option groups: a per-option equality check between two groups,
 * and a controller in which every call receives a context, a group and an option name. The
 * controller reads current and default values, sets, edits and vets changes, and reports names,
 * display text, descriptions, enabled and visible state. Three of its members take a list to fill
 * with further options to refresh.
 */
using System.Collections.Generic;

using Devart.Shell;

namespace Devart.Shell.Utils
{
  public interface IOptionGroupEqualityComparer<TOptionGroup> where TOptionGroup : IOptionGroup
  {
    bool Compare(TOptionGroup x, TOptionGroup y, string optionId);
  }

  public interface IOptionGroupController
  {
    object GetValue(object context, IOptionGroup group, string name);

    object GetDefaultValue(object context, IOptionGroup group, string name);

    bool SetValue(object context, IOptionGroup group, string name, object value, IList<string> optionsToRefresh);

    bool Edit(object context, IOptionGroup group, string name, IList<string> optionsToRefresh);

    bool OnValueChanging(object context, IOptionGroup group, string name, object newValue, IList<string> optionsToRefresh);

    string GetName(object context, IOptionGroup group, string name);

    string GetDisplayText(object context, IOptionGroup group, string name);

    string GetDescription(object context, IOptionGroup group, string name);

    bool IsEnabled(object context, IOptionGroup group, string name);

    bool IsVisible(object context, IOptionGroup group, string name);

    bool HasSpecialEditor(object context, IOptionGroup group, string name);
  }
}
