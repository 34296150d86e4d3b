/*
 * Base for house element controllers. It turns the inherited categories into DataCategory and
 * TypeData arrays for the UI and answers model lookups by category, id and ADD_ID. Unlike the shop
 * version it has no visibility filter and includes every category and model.
 */
namespace House
{
    public abstract class ControllerHouseElement<T, T2> : ControllerSelection<T, T2>, IHouseElement
        where T : TemplateCategory<T2>
        where T2 : Model, IHouseModel {
        public HouseElementType HouseType;

        public int Available;
        protected string[] statusMessage;

        protected ControllerHouseElement() {}

        public bool IsAvailable {
            get { return Available == 1; }
        }

        /// <summary>
        /// The arrays match the source lists index for index, so UI indices map straight back to
        /// categories[i] and Models[j].
        /// </summary>
        public override DataCategory[] GetCategories() {
            int count = categories.Count;
            DataCategory[] cats = new DataCategory[count];
            T cat;
            DataCategory newdata;
            for (int i = count - 1; i >= 0; i--) {
                cat = categories[i];
                newdata = new DataCategory {
                    Name = cat.Name, ID = cat.ID, Available = cat.Available == 1,
                };

                int modelsCount = cat.Models.Count;
                newdata.Types = new TypeData[modelsCount];

                for (int j = modelsCount - 1; j >= 0; j--) {
                    newdata.Types[j] = new TypeData {
                        ID = cat.Models[j].ID,
                        ADD_ID = cat.Models[j].ADD_ID,
                    };
                }

                cats[i] = newdata;
            }

            return cats;
        }
        public string Name { get; set; }

        public IHouseModel GetHouseModel(int category, int id, int add_ID) {
            return SelectItem(category, id, add_ID);
        }

        public string StatusMessage(StatusModelHouse status) {
            // statusMessage must cover each StatusModelHouse value used, at its integer value; it
            // is not filled here.
            return statusMessage[(int)status];
        }

        public HouseElementType GetHouseType() {
            return HouseType;
        }

        /// <summary>
        /// Available becomes 1 once any category has a model. It is 0 when all categories are empty
        /// or there are none.
        /// </summary>
        protected void CheckAvailable() {
            Available = 0;
            for (int i = categories.Count - 1; i >= 0; i--) {
                if (categories[i].Models.Count > 0) {
                    Available = 1;
                    break;
                }
            }
        }
    }
}
