/*
 * Binds Reqnroll calculator steps: the two Given steps store operands in fields, the When step
 * adds them, and the Then step compares the stored sum with the expected value.
 */
using Reqnroll;
using Xunit;

namespace Example
{
    [Binding]
    public class CalculatorSteps
    {
        private int _first, _second, _result;

        [Given("the first number is {int}")]
        public void GivenTheFirstNumberIs(int number) => _first = number;

        [Given("the second number is {int}")]
        public void GivenTheSecondNumberIs(int number) => _second = number;

        [When("the two numbers are added")]
        public void WhenTheTwoNumbersAreAdded() => _result = _first + _second;

        [Then("the result should be {int}")]
        public void ThenTheResultShouldBe(int expected) => Assert.Equal(expected, _result);
    }
}
