/*
 * A treasure box on the stage; its grade is shown on pick-up, in the pause and continue panels and
 * sent with the result.
 */
public class TreasureBoxCtrl : DropItemCtrl
{
}
