/*
 * Builds three preset conceptual field-model configurations once, when the type is first used, and
 * serves them by configuration item ID. The static dictionary initializer calls each private
 * builder a single time, so each key maps to one shared FieldModelConfig object for the life of
 * the process. Each builder fills a ConceptualFieldModelConfig with a style, a shape, a layer
 * count, a section layout and measurement points. Each point's Position string spells out Layer,
 * Row letter and Column letter; for example, "3Ca" is Layer=3, Row=3 (C), Column=1 (a).
 * GetPresetData is the only public member and returns null for unknown IDs.
 */
using Cal2.Core;
using System.Collections.Generic;
using System.Text;
///
/// 预置的概念模型配置信息
///

using tcFieldModelConfig = Cal2.DomainModel.TestConfiguration.FieldModelConfig;
namespace Cal2.DomainModel.PresetData
{
    /// <summary>
    /// 预置的概念模型配置的信息
    /// 字段名与配置项ID对应上
    /// </summary>
    public class TempFieldModelPresetData
    {
        /// <summary>
        /// field:配置项ID --> object ：预置的温场模型配置
        /// </summary>
        private static readonly Dictionary<string, tcFieldModelConfig.FieldModelConfig> _PresetData = new Dictionary<string, tcFieldModelConfig.FieldModelConfig>
        {
            {"14421D4F1E31434DB41C64181717D793",EnvironmentalTestEquipmentModel93()},
            {"7B99207627D541D9A388C25AD84F65AA",WellTypeThermalTreatmentFurnaceModel9()},
            {"219065F07131466DAB8E8FC47ED476E7",BoxTypeThermalTreatmentFurnaceModel9()}

        };

        /// <summary>
        /// 获得指定配置项ID的预置的概念模型，若不存在则返回为null
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static tcFieldModelConfig.FieldModelConfig GetPresetData(string id)
        {
            // Looks the ID up in the shared dictionary and returns the stored object itself, not a
            // copy, so a caller that edits the returned config changes it for every later caller.
            // An unknown ID gives null, and a null ID makes the dictionary lookup throw
            // ArgumentNullException. The key set is fixed by the initializer, and a repeated key
            // there would make Add throw during type initialization.
            return _PresetData.ContainsKey(id) ? _PresetData[id] : null;
        }

        /// <summary>
        /// 环境试验设备建模配置
        /// 是一个3x3x3的Cube，中心点O，外面一圈ABCDEFGH，共计9个测量点
        /// </summary>
        /// <returns></returns>
        private static tcFieldModelConfig.FieldModelConfig EnvironmentalTestEquipmentModel93()
        {   // 预制一个环境试验设备的概念模型的配置
            // Describes a 3-layer cube whose sections are 3 rows by 3 columns, giving 27 cells, of
            // which nine carry temperature points. O sits at the centre cell 2Bb, A to D at the
            // four corners of layer 3, and E to H at the matching corners of layer 1, each top
            // corner paired with the bottom corner of the same Row and Column (A at 3Ca above E at
            // 1Ca). The three humidity points reuse cells 2Bb, 1Ac and 3Ca but are separate
            // objects with their own IDs. Their Sign text is read from LanguageHelper at type
            // initialization, so it stays in whatever language was active then.
            tcFieldModelConfig.FieldModelConfig config = new tcFieldModelConfig.ConceptualFieldModelConfig()
            {
                  ModelStyleType = tcFieldModelConfig.ModelStyleType.Style1,
                                ModelShapeType = tcFieldModelConfig.ModelShapeType.Cube,
                                LayerNumber = 3,

                                // 根据模型的不同结构，设置形状的行数和列数
                                ModelSectionConfig = new tcFieldModelConfig.CubeSectionConfig()
                                {
                                    ColumnNumber = 3,
                                    RowNumber = 3
                                },
                                #region 初始温度点配置
                                //O中心点
                                //ABCDEFGH外面的一圈
                                TemperaturePoints = new System.Collections.ObjectModel.ObservableCollection<tcFieldModelConfig.ConceptualFieldModelTestPointInfo>
                                {
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign= "O",SequenceNumber=1,
                                        Id=Cal2Guid.NewGuid(),Position="2Bb",Layer=2,Row=2,Column=2},
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign= "A",SequenceNumber=2,
                                        Id=Cal2Guid.NewGuid(),Position="3Ca",Layer=3,Row=3,Column=1},
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign= "B",SequenceNumber=3,
                                        Id=Cal2Guid.NewGuid(),Position="3Cc",Layer=3,Row=3,Column=3 },
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign= "C", SequenceNumber=4,
                                        Id=Cal2Guid.NewGuid(),Position="3Ac",Layer=3,Row=1,Column=3 },
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign= "D",SequenceNumber=5,
                                        Id=Cal2Guid.NewGuid(),Position="3Aa", Layer=3,Row=1,Column=1},
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign= "E", SequenceNumber=6,
                                        Id=Cal2Guid.NewGuid(),Position="1Ca",Layer=1,Row=3,Column=1 },
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign = "F",SequenceNumber=7, Id=Cal2Guid.NewGuid(),Position="1Cc",Layer=1,Row=3,Column=3 },
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign= "G",SequenceNumber=8,
                                        Id=Cal2Guid.NewGuid(),Position="1Ac",Layer=1,Row=1,Column=3 },
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign= "H",SequenceNumber=9,
                                        Id=Cal2Guid.NewGuid(),Position="1Aa",Layer=1,Row=1,Column=1 }
                                },
                                #endregion

                                #region 相对湿度模型配置
                                HumidityPoints = new System.Collections.ObjectModel.ObservableCollection<tcFieldModelConfig.ConceptualFieldModelTestPointInfo>
                                {
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign=Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMON_ONE"),SequenceNumber=1,
                                        Id=Cal2Guid.NewGuid(),Position="2Bb",Layer=2,Row=2,Column=2},
                                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo {Sign=Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMON_TWO"),SequenceNumber=2,
                                        Id=Cal2Guid.NewGuid(),Position="1Ac",Layer=1,Row=1,Column=3 },
                                   new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign=Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMON_THREE"),SequenceNumber=3,
                                        Id=Cal2Guid.NewGuid(),Position="3Ca",Layer=3,Row=3,Column=1 }
                                }
                                #endregion
            };
            // Every point ID here comes from Cal2Guid.NewGuid() during this single call, so
            // repeated lookups of this preset see the same IDs for as long as the process runs.
            return config;
        }

        /// <summary>
        /// 井式热处理炉模型
        /// 是一个3层的圆柱，各层截面为C3、C4、C3
        /// </summary>
        /// <returns></returns>
        private static tcFieldModelConfig.FieldModelConfig WellTypeThermalTreatmentFurnaceModel9()
        {
            // Describes a 3-layer cylinder whose section is given as a list of section types
            // rather than as row and column counts. Temperature points 1 to 3 lie in Row 2 of
            // layer 3 at Columns 1, 3 and 5, and point 4 is at 3Aa. Point 5 is the only point in
            // layer 2, at 2Aa. Points 6 to 8 mirror points 1 to 3 in layer 1, and point 9 sits at
            // 1Aa. That places four points on each outer layer and one in the middle layer.
            tcFieldModelConfig.FieldModelConfig config = new tcFieldModelConfig.ConceptualFieldModelConfig
            {
                  ModelStyleType = tcFieldModelConfig.ModelStyleType.Style2,  //样式
            ModelShapeType = tcFieldModelConfig.ModelShapeType.Cylinder,  //圆柱形
            LayerNumber = 3, //层号

            // 根据模型的不同结构，设置形状的行数和列数
            ModelSectionConfig = new tcFieldModelConfig.CylindricalSectionConfig
            {
                CylindricalSectionTypes = new System.Collections.ObjectModel.ObservableCollection<tcFieldModelConfig.CylindricalSectionType>
                {
                    tcFieldModelConfig.CylindricalSectionType.C3,
                    tcFieldModelConfig.CylindricalSectionType.C4,
                    tcFieldModelConfig.CylindricalSectionType.C3
                }
            },


                #region 温度模型配置
                TemperaturePoints = new System.Collections.ObjectModel.ObservableCollection<tcFieldModelConfig.ConceptualFieldModelTestPointInfo>
                {
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="1",SequenceNumber=1,
                        Id=Cal2Guid.NewGuid(),Position="3Ba",Layer=3,Row=2,Column=1},
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo {Sign="2",SequenceNumber=2,
                        Id=Cal2Guid.NewGuid(),Position="3Bc",Layer=3,Row=2,Column=3 },
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="3",SequenceNumber=3,
                        Id=Cal2Guid.NewGuid(),Position="3Be",Layer=3,Row=2,Column=5 },

                     new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="4", SequenceNumber=4,
                        Id=Cal2Guid.NewGuid(),Position="3Aa",Layer=3,Row=1,Column=1 },
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign = "5",SequenceNumber=5, Id=Cal2Guid.NewGuid(),Position="2Aa",Layer=2,Row=1,Column=1 },
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="6",SequenceNumber=6,
                        Id=Cal2Guid.NewGuid(),Position="1Ba",Layer=1,Row=2,Column=1 },

                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="7",SequenceNumber=7,
                        Id=Cal2Guid.NewGuid(),Position="1Bc",Layer=1,Row=2,Column=3 },
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="8",SequenceNumber=8,
                        Id=Cal2Guid.NewGuid(),Position="1Be",Layer=1,Row=2,Column=5 },
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="9",SequenceNumber=9,
                        Id=Cal2Guid.NewGuid(),Position="1Aa",Layer=1,Row=1,Column=1 }
                },

                #endregion

                #region 相对湿度模型配置
                HumidityPoints = new System.Collections.ObjectModel.ObservableCollection<tcFieldModelConfig.ConceptualFieldModelTestPointInfo>
                {
                }
                #endregion
            };

            // HumidityPoints was set to an empty collection above, so this preset defines
            // temperature points only and has no humidity points to enumerate.
            return config;
        }

        /// <summary>
        /// 箱式热处理炉模型
        /// 是一个3x3x3的Cube，外围8点加中心点
        /// </summary>
        /// <returns></returns>
        private static tcFieldModelConfig.FieldModelConfig BoxTypeThermalTreatmentFurnaceModel9()
        {
            // Uses the same 3-layer cube with 3-by-3 sections as the environmental model, and the
            // same nine cells, but numbers them differently. Points 1 to 8 walk the corners in top
            // and bottom pairs: 3Ac then 1Ac, 3Aa then 1Aa, 3Cc then 1Cc, 3Ca then 1Ca. The centre
            // 2Bb comes last as point 9 instead of first. Signs are plain digits, so no
            // localization lookup happens, and HumidityPoints is empty. It shares Style2 with the
            // well-type furnace model, while the environmental model uses Style1.
            tcFieldModelConfig.FieldModelConfig config = new tcFieldModelConfig.ConceptualFieldModelConfig
            {
                 ModelStyleType = tcFieldModelConfig.ModelStyleType.Style2,  //样式
                                ModelShapeType = tcFieldModelConfig.ModelShapeType.Cube,
                                LayerNumber = 3,

                                // 根据模型的不同结构，设置形状的行数和列数
                                ModelSectionConfig = new tcFieldModelConfig.CubeSectionConfig
                                {
                                    ColumnNumber = 3,
                                    RowNumber = 3
                                },
                #region 温度模型配置
                // 外圈8点及中心点
                TemperaturePoints = new System.Collections.ObjectModel.ObservableCollection<tcFieldModelConfig.ConceptualFieldModelTestPointInfo>
                {
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="1",SequenceNumber=1,
                        Id=Cal2Guid.NewGuid(),Position="3Ac",Layer=3,Row=1,Column=3},
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo {Sign="2",SequenceNumber=2,
                        Id=Cal2Guid.NewGuid(),Position="1Ac",Layer=1,Row=1,Column=3 },
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="3",SequenceNumber=3,
                        Id=Cal2Guid.NewGuid(),Position="3Aa",Layer=3,Row=1,Column=1 },

                     new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="4", SequenceNumber=4,
                        Id=Cal2Guid.NewGuid(),Position="1Aa",Layer=1,Row=1,Column=1 },
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign = "5",SequenceNumber=5, Id=Cal2Guid.NewGuid(),Position="3Cc",Layer=3,Row=3,Column=3 },
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="6",SequenceNumber=6,
                        Id=Cal2Guid.NewGuid(),Position="1Cc",Layer=1,Row=3,Column=3 },

                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="7",SequenceNumber=7,
                        Id=Cal2Guid.NewGuid(),Position="3Ca",Layer=3,Row=3,Column=1 },
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="8",SequenceNumber=8,
                        Id=Cal2Guid.NewGuid(),Position="1Ca",Layer=1,Row=3,Column=1 },
                    new tcFieldModelConfig.ConceptualFieldModelTestPointInfo { Sign="9",SequenceNumber=9,
                        Id=Cal2Guid.NewGuid(),Position="2Bb",Layer=2,Row=2,Column=2 }
                },

                #endregion


                HumidityPoints = new System.Collections.ObjectModel.ObservableCollection<tcFieldModelConfig.ConceptualFieldModelTestPointInfo>
                {
                }
            };

            // Like the other two builders, this runs only once, from the dictionary initializer,
            // so the object returned here is the single instance every caller of this preset ID
            // receives.
            return config;
        }


    }
}
