public interface IFocusSlotCallBack
{
    void FocusSlotAnimateFinish(SlotSystemBase _slotSystem);

    void FocusSlotAnimateInterrupt();
}
