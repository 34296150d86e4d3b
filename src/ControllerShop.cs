/*
 * Base for shop controllers. It turns the inherited category list into plain DataCategory and
 * TypeData arrays for the UI, keeping only categories and models whose Visible flag is 1, and
 * answers model lookups by category, id and ADD_ID. Start must run first: it initializes every
 * category, then Init takes the shared shop UI from the pause panel. ActiveByID later opens that
 * UI with this controller. Subclasses supply the statusMessage texts.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ControllerShop<T, T2> : ControllerSelection<T, T2>, IBuildingInteractive, IStore
    where T : TemplateCategory<T2>
    where T2 : Model, IShopModel {
    protected UIShopAndHouse UI;

    protected string[] statusMessage;
    protected int currentID;

    protected ControllerShop() {}

    public ShopType Type { get; set; }

    /// <summary>
    /// Shop sprites are indexed by the integer value of Type, so the Shops array must follow the
    /// ShopType order.
    /// </summary>
    public Sprite Icon { get { return MonoSingleton<SpriteData>.I.Shops[(int)Type]; } }

    protected virtual void Init() {
        UI = MonoSingleton<UIPausePanel>.I.ShopAndHouse;
    }

    public override DataCategory[] GetCategories() {
        List<T2> models;
        var total = 0;
        // A first pass only counts visible categories so the result array can be sized exactly.
        for (var i = categories.Count - 1; i >= 0; i--) {
            if (categories[i].Visible != 1)
                continue;

            total++;
        }

        var cats = new DataCategory[total];

        var count = categories.Count - 1;
        var catsCount = total - 1;
        T cat;
        DataCategory newdata;
        T2 model;
        // Filling from the end keeps source order: with Visible flags [1,0,1], i=2 goes to cats[1]
        // and i=0 to cats[0].
        for (var i = count; i >= 0; i--) {
            cat = categories[i];
            if (cat.Visible != 1)
                continue;

            newdata = new DataCategory {Name = cat.Name, ID = cat.ID, Available = cat.Available == 1,};

            // total is reused here as this category's visible model count.
            total = 0;
            models = cat.Models;
            var modelsCount = models.Count;
            for (var k = modelsCount - 1; k >= 0; k--) {
                if (models[k].Visible == 1)
                    total++;
            }

            newdata.Types = new TypeData[total];

            var typeIndex = total - 1;
            for (var j = modelsCount - 1; j >= 0; j--) {
                model = models[j];
                if (model.Visible != 1)
                    continue;

                newdata.Types[typeIndex--] = new TypeData {ID = model.ID, ADD_ID = model.ADD_ID};
            }

            cats[catsCount--] = newdata;
        }

        return cats;
    }

    public string WelcomeMessage { get; set; }

    public void ActiveByID(int ID) {
        currentID = ID;
        UI.SetStore(this, this);
    }

    public IShopModel GetShopModel(int category, int id, int add_ID) {
        return SelectItem(category, id, add_ID);
    }

    public string StatusMessage(StatusModelShop status) {
        // No bounds check: statusMessage must hold an entry for each StatusModelShop value used,
        // at its integer value.
        return statusMessage[(int)status];
    }

    void Start() {
        for (int i = categories.Count - 1; i >= 0; i--) {
            categories[i].Init();
        }

        // Categories are initialized before Init runs.
        Init();
    }
}
