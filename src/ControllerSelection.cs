/*
 * Looks up categories and their models by ID in a serialized list, while subclasses supply the
 * category data through GetCategories. Both lookups scan the list from its end, so when IDs
 * repeat, the last listed entry wins.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ControllerSelection<T, T2> : MonoBehaviour, ISelectionCategoryItems 
    where T : TemplateCategory<T2>
    where T2 : Model
{
    [SerializeField] protected List<T> categories;

    public abstract DataCategory[] GetCategories();

    public void SetAvailableCategory(int idCategory, int available)
    {
        // Only the first match found from the end is changed, and an unknown idCategory changes
        // nothing.
        for (int i = categories.Count-1; i >=0 ; --i)
        {
            if (categories[i].ID == idCategory)
            {
                categories[i].Available = available;
                break;
            }
        }   
    }

    public virtual T2 SelectItem(int category, int id, int add_ID = 0)
    {
        for (var i = categories.Count - 1; i >= 0; i--)
        {
            if (categories[i].ID == category)
            {
                T t = categories[i];

                for (var j = t.Models.Count - 1; j >= 0; j--)
                {
                    T2 model = t.Models[j];
                    if (model.ID == id && model.ADD_ID == add_ID)
                    {
                        return model;
                    }
                }
                // The search stops at the first matching category, so a model missing there gives
                // null even if another category with the same ID holds it. For example,
                // SelectItem(2, 5) matches only a model with ID 5 and ADD_ID 0.
                break;
            }
        }
        return null;
    }
}
