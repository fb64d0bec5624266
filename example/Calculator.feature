Feature: Calculator

Scenario Outline: Add two numbers
    Given the first number is <first>
    And the second number is <second>
    When the two numbers are added
    Then the result should be <sum>

Examples:
    | first | second | sum |
    | 1     | 2      | 3   |
    | 20    | 22     | 42  |

Examples: negative numbers
    | first | second | sum |
    | -5    | 3      | -2  |

Scenario: Add zero
    Given the first number is 7
    And the second number is 0
    When the two numbers are added
    Then the result should be 7
