/*
 * A condition a goal checks: true when the goal may be entered (the stage's clear condition is
 * met).
 */
public delegate bool ActiveCondition();
