using System.Collections.ObjectModel;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The uncertainty evaluation of a record: its profile of points, the point data built from it
    /// and the repeatability readings pooled into a standard deviation.
    /// </summary>
    public class UncertaintyEvaluationDataTests
    {
        // A profile of points in ℃, none with a model chosen yet.
        private static EvaluationProfile NewProfile(params double[] setPoints)
        {
            EvaluationProfile profile = new EvaluationProfile { Unit = "℃", SetPoints = new ObservableCollection<EvaluationPoint>() };
            for (int i = 0; i < setPoints.Length; i++)
                profile.SetPoints.Add(new EvaluationPoint(i + 1, setPoints[i], null));
            return profile;
        }

        [Fact]
        public void AProfileEditedToFewerPointsNeedsItsDataReset()
        {
            EvaluationProfile stored = NewProfile(10, 20);
            Assert.True(stored.IsNeedResetData(NewProfile(10)));
            Assert.True(stored.IsNeedResetData(NewProfile(10, 20, 30)));
        }

        [Fact]
        public void APointWithoutAModelFailsToCalculate()
        {
            CompleteEvaluationData data = new CompleteEvaluationData(NewProfile(10), null);
            Assert.False(data.Calculate());
        }

        [Fact]
        public void APointOutsideTheProfileTakesTheNearestEnd()
        {
            CompleteEvaluationData data = new CompleteEvaluationData(NewProfile(10, 20, 30), null);
            Assert.Equal(10, data.GetSetPointEvaluationData(5).SetPoint);
            Assert.Equal(30, data.GetSetPointEvaluationData(40).SetPoint);
        }

        [Fact]
        public void BlankReadingsStayOutOfThePooledDeviation()
        {
            SetPointRepeatabilityData data = new SetPointRepeatabilityData(10, "℃", 1, 4, 3) { Component = new UncertaintyComponent(EvaluationTypeEnum.TypeA) };
            SingleGroupRepeatabiletyData group = new SingleGroupRepeatabiletyData(10, "℃", "℃", 4, 3);
            group.Datas[0].BindingString = "10.1";
            group.Datas[1].BindingString = "10.3";
            group.Datas[2].BindingString = "10.2";
            data.GroupDatas.Add(group);

            Assert.True(data.Calculate());
            // 10.1, 10.3 and 10.2 have s = 0.1; the fourth, blank reading is not one of them.
            Assert.Equal(0.1, data.TestStandardDeviation, 6);
        }
    }
}
